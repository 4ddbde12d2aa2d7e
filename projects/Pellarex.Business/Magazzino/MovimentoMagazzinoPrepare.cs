/*
 * Builds a warehouse movement entity, with its header, rows, movement details and fulfilment
 * details, from one of four sources: an operational document, a production-order progress, a
 * processed-goods deposit or an inspection report. Each public Fill overload stores its source and
 * the target in protected fields and then runs a header step followed by a rows step, and both
 * steps read those fields instead of taking parameters. The row steps copy source values and link
 * each new row and detail back to its origin. They then call the entity's row and document total
 * calculations. Production deposits also price the finished product from component totals and from
 * phase and generic cost queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Analitica;
using Pellarex.Operativi;
using Pellarex.Vendite;
using Pellarex.Qualita;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Base class for the preparers of a warehouse movement. The constructor is protected, so
    /// instances come only from derived types. Every Prepare step and both rapporto selectors are
    /// virtual, so a subclass can replace one header or rows step and reuse the others. The five
    /// protected fields are the shared state between the public entry points and the helpers, and a
    /// call only refreshes the source field of the overload in use.
    /// </summary>
    public class MovimentoMagazzinoPrepare : DataLayerBase
    {
        #region "fields"
        /// <summary>
        /// Source operational document. Only the first Fill overload assigns it, and
        /// PrepareTestaMovimentoMagazzino, PrepareRigheOperative and SetMovimentoAnaliticoCom read
        /// it. The other overloads leave it as it was, so it can still hold a value from an earlier
        /// call on the same instance.
        /// </summary>
        protected DocumentoOperativoEntity mDocumentoOperativoEntity;
        /// <summary>
        /// Target entity being filled. Every Fill overload overwrites it and every Prepare helper
        /// writes into it, so it must be assigned before any helper runs.
        /// </summary>
        protected MovimentiMagazzinoEntity mMovimentoMagazzinoEntity;
        /// <summary>
        /// Production-order progress source. The Avanzamento header and rows steps read it, and so
        /// do GetValoreProdottoFinito (for the registration date) and GetValoreFasi (for the
        /// planned-versus-actual phase switch).
        /// </summary>
        protected MovimentoMagazzinoAvanzamentoOrdineProduzione mMovimentoMagazzinoAvanzamentoOrdineProduzione;
        /// <summary>
        /// Processed-goods deposit source. It is read only by the two VersamentoLavorato steps,
        /// which take causale, deposit, rows, movement details and fulfilment details from it.
        /// </summary>
        protected MovimentoMagazzinoVersamentoLavorato mMovimentoMagazzinoVersamentoLavorato;
        /// <summary>
        /// Inspection report source. The rapporto header and rows steps read it, together with
        /// GetRigaMovimentoCaricoDepQualita and the two selectors that map a quality action to the
        /// second causale and deposit.
        /// </summary>
        protected RapportoCollaudoEntity mRapportoCollaudoEntity;
        #endregion

        #region "constructors"
        /// <summary>
        /// Passes the item name to DataLayerBase and initialises nothing, so every field stays null
        /// until a Fill overload assigns it.
        /// </summary>
        protected MovimentoMagazzinoPrepare(string itemName) : base(itemName)
        {
            //Nothing to do
        }
        #endregion

        #region "interface"
        /// <summary>
        /// carica la testata e le righe del documento di magazzino a partire  dal documento operativo di origine
        /// </summary>
        public virtual void FillMovimentoMagazzinoEntity(DocumentoOperativoEntity documentoSorgenteEntity, MovimentiMagazzinoEntity magazzinoEntity)
        {
            // Both fields are assigned before the three steps run, because each step reads them
            // rather than receiving arguments.
            mDocumentoOperativoEntity = documentoSorgenteEntity;
            mMovimentoMagazzinoEntity = magazzinoEntity;
            // The header is filled before the rows so that values written on it, such as the
            // exchange set by SetCambioDocumento, are in place when the rows step calls the
            // entity's total calculations. The analytic commessa movement is attached last. It
            // does work only when the AnaliticaCommesse module is licensed.
            PrepareTestaMovimentoMagazzino();
            PrepareRigheOperative();
            SetMovimentoAnaliticoCom();
        }

        /// <summary>
        /// carica la testata e le righe del documento di magazzino a partire  dal documento Avanzamento di origine
        /// </summary>
        public virtual void FillMovimentoMagazzinoEntity(MovimentoMagazzinoAvanzamentoOrdineProduzione movimentoMagazzinoAvanzamentoOrdineProduzione, MovimentiMagazzinoEntity magazzinoEntity)
        {
            // Unlike the operational path, no analytic movement object is attached here. For
            // production progress the analytic causale, commessa and analytic unit values are
            // written directly on the header and rows by the two steps.
            mMovimentoMagazzinoAvanzamentoOrdineProduzione = movimentoMagazzinoAvanzamentoOrdineProduzione;
            mMovimentoMagazzinoEntity = magazzinoEntity;
            PrepareTestaMovimentoAvanzamento();
            PrepareRigheMovimentoAvanzamento();
        }

        /// <summary>
        /// carica la testata e le righe del documento di magazzino a partire  dal documento Versamento Lavorato di origine
        /// </summary>
        public virtual void FillMovimentoMagazzinoEntity(MovimentoMagazzinoVersamentoLavorato movimentoMagazzinoVersamentoLavorato, MovimentiMagazzinoEntity magazzinoEntity)
        {
            // Same header-then-rows order as the other overloads. No analytic movement object is
            // attached, and the rows step links details back to the deposit's own source
            // documents.
            mMovimentoMagazzinoVersamentoLavorato = movimentoMagazzinoVersamentoLavorato;
            mMovimentoMagazzinoEntity = magazzinoEntity;
            PrepareTestaMovimentoVersamentoLavorato();
            PrepareRigheMovimentoVersamentoLavorato();
        }
        
        /// <summary>
        /// crea il movimento di magazzino a partire da un rapporto di collaudo
        /// </summary>
        /// <param name="documentoSorgenteEntity"></param>
        /// <param name="magazzinoEntity"></param>
        /// <param name="tipoAzioneQualita"></param>
        public virtual void FillMovimentoMagazzinoEntity(RapportoCollaudoEntity documentoSorgenteEntity, MovimentiMagazzinoEntity magazzinoEntity, TipoAzioneQualita tipoAzioneQualita)
        {
            // The report is stored before the switch because the header and rows steps, and the
            // selectors they call, read it from the field.
            mRapportoCollaudoEntity = documentoSorgenteEntity;
            mMovimentoMagazzinoEntity = magazzinoEntity;
            // Each of the three handled actions passes its own value to both steps. The value
            // picks the second causale and deposit on the header and selects which report rows are
            // moved. Any other TipoAzioneQualita value fills nothing beyond the two field
            // assignments above.
            switch (tipoAzioneQualita)
            {
                case TipoAzioneQualita.CaricoDepOperativo:
                    PrepareTestaMovimentoMagazzinoRapportoCollaudo(TipoAzioneQualita.CaricoDepOperativo);
                    PrepareRigheMovimentoMagazzinoRapportoCollaudo(TipoAzioneQualita.CaricoDepOperativo);
                    break;
                case TipoAzioneQualita.CaricoDepRicondizionamento:
                    PrepareTestaMovimentoMagazzinoRapportoCollaudo(TipoAzioneQualita.CaricoDepRicondizionamento);
                    PrepareRigheMovimentoMagazzinoRapportoCollaudo(TipoAzioneQualita.CaricoDepRicondizionamento);
                    break;
                case TipoAzioneQualita.CaricoDepDifettosita:
                    PrepareTestaMovimentoMagazzinoRapportoCollaudo(TipoAzioneQualita.CaricoDepDifettosita);
                    PrepareRigheMovimentoMagazzinoRapportoCollaudo(TipoAzioneQualita.CaricoDepDifettosita);
                    break;
            }
              
        }

        #endregion

        #region "helper function: prepare testa"

        /// <summary>
        /// Modifica dei dati della testa in base ai dati ricevuti dai parametri
        /// </summary>
        protected virtual void PrepareTestaMovimentoMagazzino()
        {
            // The causale code is copied first. When the source also carries a resolved causale
            // object, its code is looked up again at the source registration date and applied
            // through SetCausaleMagazzinoTesta, and this happens before the counterparty lookup
            // below.
            mMovimentoMagazzinoEntity.CausaleMagazzino = mDocumentoOperativoEntity.CausaleMagazzino;
            if (mDocumentoOperativoEntity.CausaleMagazzinoEDI != null)
            {
                CausaleMagazzinoResult ctnCausale = AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, mDocumentoOperativoEntity.CausaleMagazzinoEDI.Causale, mDocumentoOperativoEntity.DataRegistrazione, false);
                mMovimentoMagazzinoEntity.SetCausaleMagazzinoTesta(ctnCausale, false);
            }
            
            mMovimentoMagazzinoEntity.IdAnagrafica = mDocumentoOperativoEntity.IdAnagrafica;
            
            // The counterparty is resolved from the TipologiaControparte already on the target
            // together with the IdAnagrafica copied just above. Both must therefore be in place
            // before this lookup, and SetControparte then applies the result to the target.
            ControparteMagazzinoResult ctnResult;
            ctnResult = AlbeTorCommon.GetControparteMagazzinoResult(AlbeTor, mMovimentoMagazzinoEntity.TipologiaControparte, mMovimentoMagazzinoEntity.IdAnagrafica);
            mMovimentoMagazzinoEntity.SetControparte(ctnResult, false);
            
            // These four fields tie the movement to its source document by type and id and carry
            // over its document and registration dates.
            mMovimentoMagazzinoEntity.TipoDocumentoCollegato = mDocumentoOperativoEntity.TipoDocumento;
            mMovimentoMagazzinoEntity.IdDocumentoCollegato = mDocumentoOperativoEntity.IdDocumento;
            mMovimentoMagazzinoEntity.DataDocumento = mDocumentoOperativoEntity.DataDocumento;
            mMovimentoMagazzinoEntity.DataRegistrazione = mDocumentoOperativoEntity.DataRegistrazione;
            // The exchange comes from the current AlbeTor context, not from the source document's
            // own exchange, and the header deposit is copied directly from the source.
            mMovimentoMagazzinoEntity.SetCambioDocumento(AlbeTorCommon.GetCambio(AlbeTor));
            mMovimentoMagazzinoEntity.Deposito = mDocumentoOperativoEntity.Deposito;

            //La numerazione viene determinata dal documento operativo
            if (!mDocumentoOperativoEntity.DocumentoContabile)
            {
                // Numbering has two outcomes. For every accounting document, and for
                // non-accounting documents of the DichiarazioneVenditaAssemblati family, the
                // source number and the last number of the source numbering are copied as
                // NumeroDocumento and Protocollo. Any other non-accounting document passes its
                // numbering code as the bollettario and its numbering object to
                // SetNumerazioneDocumento.
                if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.DichiarazioneVenditaAssemblati)
                {
                    mMovimentoMagazzinoEntity.NumeroDocumento = mDocumentoOperativoEntity.NumeroDocumento;
                    mMovimentoMagazzinoEntity.Protocollo = mDocumentoOperativoEntity.NumerazioneDocumentoEDI.UltimoNumero;
                }
                else
                {
                    mMovimentoMagazzinoEntity.Bollettario = mDocumentoOperativoEntity.CodiceNumerazione;
                    mMovimentoMagazzinoEntity.SetNumerazioneDocumento(mDocumentoOperativoEntity.NumerazioneDocumentoEDI, true, true);
                    // This is checked on the target after SetNumerazioneDocumento, so it reflects
                    // the numbering just applied. With manual numbering the source number is kept.
                    // Otherwise NumeroDocumento is left to whatever the numbering assigned.
                    if (mMovimentoMagazzinoEntity.NumerazioneDocumentoEDI.NumerazioneManuale)
                        mMovimentoMagazzinoEntity.NumeroDocumento = mDocumentoOperativoEntity.NumeroDocumento;
                }
            }
            else
            {
                // Accounting documents keep the source number and protocol, whatever the family.
                mMovimentoMagazzinoEntity.NumeroDocumento = mDocumentoOperativoEntity.NumeroDocumento;
                mMovimentoMagazzinoEntity.Protocollo = mDocumentoOperativoEntity.NumerazioneDocumentoEDI.UltimoNumero;
            }
            // Origin, comment and property are copied, and so are the commessa causale, commessa
            // and sottocommessa. The latter three are copied here without a license check; the row
            // step checks the AnaliticaCommesse license before copying per-row analytic fields.
            mMovimentoMagazzinoEntity.Origine = mDocumentoOperativoEntity.TipoDocumento;
            mMovimentoMagazzinoEntity.Commento = mDocumentoOperativoEntity.Commento;
            mMovimentoMagazzinoEntity.ProprietaDocumentoCollegato = mDocumentoOperativoEntity.CodiceProprieta;
            mMovimentoMagazzinoEntity.CausaleAnaliticaCommessa = mDocumentoOperativoEntity.CodCausaleCommessa;
            mMovimentoMagazzinoEntity.Commessa = mDocumentoOperativoEntity.Commessa;
            mMovimentoMagazzinoEntity.SottoCommessa = mDocumentoOperativoEntity.Sottocommessa;
            // The three generation flags decide which derived movements the target is asked to
            // produce, and they are copied unchanged from the source.
            mMovimentoMagazzinoEntity.GeneraPrimaNota = mDocumentoOperativoEntity.GeneraPrimaNota;
            mMovimentoMagazzinoEntity.GeneraMovimentoCentroDiCosto = mDocumentoOperativoEntity.GeneraMovimentoCentroDiCosto;
            mMovimentoMagazzinoEntity.GeneraMovimentoCommessa = mDocumentoOperativoEntity.GeneraMovimentoCommessa;
        }

        #endregion

        #region "helper function: prepare righe"

        /// <summary>
        /// Modifica delle righe e dei dettagli in base ai prametri
        /// </summary>
        protected virtual void PrepareRigheOperative()
        {
            this.CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
            // Only rows flagged as warehouse rows are moved. Rows whose bill-of-materials type is
            // Composta or PadreComponente are excluded, so those rows get no movement row of their
            // own. For example, a source with a plain article, a Composta row and its component
            // yields two movement rows. The query is deferred and is enumerated once by the
            // foreach.
            var righeMagazzino = mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>().Where(righeDocumento => righeDocumento.IsRigaDiMagazzino && (righeDocumento.TipoDistinta != TipoDistintaBase.Composta && righeDocumento.TipoDistinta != TipoDistintaBase.PadreComponente));
            
            RigaDocumento newRowDoc;
            decimal importoImposta;
            // Declared outside the loop and reset at the start of every valued row, so one row's
            // tax never carries into the next.
            importoImposta = 0;
            foreach (RigaDocumentoOperativo riga in righeMagazzino)
            {
                // The row is created from the target collection and added before its fields are
                // filled. It is therefore already part of the entity when CalcolaTotaliRiga runs
                // at the end of the iteration.
                newRowDoc = (RigaDocumento)mMovimentoMagazzinoEntity.GetRigheDocumento<RigaDocumento>().CreateRow();
                mMovimentoMagazzinoEntity.GetRigheDocumento<RigaDocumento>().Add(newRowDoc);

                // IdDocumento comes from the target entity. IdRiga is not assigned in this method,
                // so the details below take whatever IdRiga the new row received when it was
                // created.
                newRowDoc.IdDocumento = mMovimentoMagazzinoEntity.IdDocumento;
                newRowDoc.Articolo = riga.Articolo;
                newRowDoc.Descrizione = riga.Descrizione;
                newRowDoc.Causale1 = riga.Causale1;
                newRowDoc.Causale1_FlagQtaDisponibile = riga.Causale1_FlagQtaDisponibile;
                newRowDoc.Causale1_MovimentoDaDepositoADeposito = riga.Causale1_MovimentoDaDepositoADeposito;
                newRowDoc.Causale2 = riga.Causale2;
                newRowDoc.Causale2_FlagQtaDisponibile = riga.Causale2_FlagQtaDisponibile;
                newRowDoc.Causale2_MovimentoDaDepositoADeposito = riga.Causale2_MovimentoDaDepositoADeposito;
                newRowDoc.GestitoLotti = riga.GestitoLotti;
                newRowDoc.LottiAutomatici = riga.LottiAutomatici;
                newRowDoc.GeneraCodiceLottoPreSalvataggio = riga.GeneraCodiceLottoPreSalvataggio;
                newRowDoc.LottiCaricoAutomatico = riga.LottiCaricoAutomatico;
                newRowDoc.LottiScaricoAutomatico = riga.LottiScaricoAutomatico;
                newRowDoc.ClasseNumerazioneLotti = riga.ClasseNumerazioneLotti;
                newRowDoc.GestitoMatricole = riga.GestitoMatricole;
                newRowDoc.MatricoleAutomatiche = riga.MatricoleAutomatiche;
                newRowDoc.GeneraCodiceMatricolaPreSalvataggio = riga.GeneraCodiceMatricolaPreSalvataggio;
                newRowDoc.MatricoleCaricoAutomatico = riga.MatricoleCaricoAutomatico;
                newRowDoc.MatricoleScaricoAutomatico = riga.MatricoleScaricoAutomatico;
                newRowDoc.MatricolaEsterna = riga.MatricolaEsterna;
                newRowDoc.MatricolaEsternaObbligatoria = riga.MatricolaEsternaObbligatoria;
                newRowDoc.ClasseNumerazioneMatricole = riga.ClasseNumerazioneMatricole;
                newRowDoc.Deposito1 = riga.Deposito1;
                newRowDoc.Deposito1_GestisceUbicazioni = riga.Deposito1_GestisceUbicazioni;
                newRowDoc.Deposito1_NumeroCoordinate = riga.Deposito1_NumeroCoordinate;
                newRowDoc.Deposito1_UbicazioniFacoltative = riga.Deposito1_UbicazioniFacoltative;
                newRowDoc.Deposito2 = riga.Deposito2;
                newRowDoc.Deposito2_GestisceUbicazioni = riga.Deposito2_GestisceUbicazioni;
                newRowDoc.Deposito2_NumeroCoordinate = riga.Deposito2_NumeroCoordinate;
                newRowDoc.Deposito2_UbicazioniFacoltative = riga.Deposito2_UbicazioniFacoltative;
                // Quantities, units and conversion factors are copied as they are, with no
                // recalculation, so quantity and base quantity stay consistent only if they were
                // consistent on the source.
                newRowDoc.Quantita = riga.Quantita;
                newRowDoc.QuantitaBase = riga.QuantitaBase;
                newRowDoc.FattoreConversione = riga.FattoreConversione;
                newRowDoc.UnitaMisura = riga.UnitaMisura;
                newRowDoc.UnitaMisuraBase = riga.UnitaMisuraBase;
                newRowDoc.FattoreConversioneVariabile = riga.FattoreConversioneVariabile;
                newRowDoc.QuantitaNonFatturata = riga.QuantitaNonFatturata;
                newRowDoc.QuantitaNonFatturataBase = riga.QuantitaNonFatturataBase;
                newRowDoc.GestitoVarianti = riga.GestitoVarianti;
                newRowDoc.NumeroVarianti = riga.NumeroVarianti;
                // Unit value, tax adjustment and discounts are copied only for Magazzino-family
                // documents or when the document options ask to update warehouse values. In every
                // other case ValoreUnitario and the discounts keep the defaults of the newly
                // created row.
                if (mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.Magazzino || mDocumentoOperativoEntity.OpzioniDocumento.AggiornaValoriMagazzino)
                {
                    importoImposta = 0;
                    // VAT-inclusive prices: the unit value is converted to base currency with
                    // ControValoreUnitarioVB, and ScorporaImposta computes the tax it contains at
                    // the row's rate from the VAT breakdown. The movement value is the converted
                    // price minus that tax. For example, if the converted price is 122 and
                    // ScorporaImposta returns 22, the value becomes 100.
                    if (mDocumentoOperativoEntity.ValoreUnitarioIvato)
                    {
                        importoImposta = mDocumentoOperativoEntity.ValutaBase.ScorporaImposta(mDocumentoOperativoEntity.CambioDocumentoEDI.ControValoreUnitarioVB(riga.ValoreUnitario), mDocumentoOperativoEntity.CastellettoIvaEDI.LeggiAliquota(riga.Iva));
                        // With AggiornaValoriMagazzino, the non-deductible and at-cost shares of
                        // the VAT code are taken off the tax being subtracted, so they stay in the
                        // warehouse value. Continuing the example, if the two shares come to 11 in
                        // total, importoImposta drops from 22 to 11 and the value becomes 122 - 11
                        // = 111. An invalid VAT code skips this step.
                        if (mDocumentoOperativoEntity.OpzioniDocumento.AggiornaValoriMagazzino)
                        {
                            Common.AliquotaIva aliquotaIva = Common.AlbeTorCommon.GetAliquotaIva(AlbeTor, riga.Iva);
                            if (aliquotaIva.IsValid)
                            {
                                decimal impostaIndetraibile = 0;
                                decimal impostaCosto = 0;
                                // Each share is computed on the tax amount with the document
                                // currency's CalcolaImposta. It is computed only when its rate is
                                // non-zero; otherwise it stays 0 and reduces nothing.
                                if (aliquotaIva.AliquotaIndetraibile != 0)
                                    impostaIndetraibile = mDocumentoOperativoEntity.CambioDocumentoEDI.ValutaDocumento.CalcolaImposta(importoImposta, aliquotaIva.AliquotaIndetraibile);

                                if (aliquotaIva.AliquotaACosto != 0)
                                    impostaCosto = mDocumentoOperativoEntity.CambioDocumentoEDI.ValutaDocumento.CalcolaImposta(importoImposta, aliquotaIva.AliquotaACosto);

                                importoImposta = importoImposta - impostaIndetraibile - impostaCosto;
                            }
                        }
                        // Conversion is applied to the gross source price, and the remaining tax,
                        // already in base currency, is then subtracted.
                        newRowDoc.ValoreUnitario = mDocumentoOperativoEntity.CambioDocumentoEDI.ControValoreUnitarioVB(riga.ValoreUnitario) - importoImposta;
                    }
                    else
                    {
                        // VAT-exclusive prices: nothing is added unless AggiornaValoriMagazzino is
                        // set, the VAT code is valid and it has a non-zero non-deductible or
                        // at-cost rate. In that case the full tax on the converted unit value is
                        // computed first, and then only the two shares of it are kept. For
                        // example, if the full tax is 22 and the shares come to 5 and 6,
                        // importoImposta ends at 11.
                        if (mDocumentoOperativoEntity.OpzioniDocumento.AggiornaValoriMagazzino)
                        {
                            Common.AliquotaIva aliquotaIva = Common.AlbeTorCommon.GetAliquotaIva(AlbeTor, riga.Iva);
                            if (aliquotaIva.IsValid)
                            {
                                decimal impostaIndetraibile = 0;
                                decimal impostaCosto = 0;
                                if (aliquotaIva.AliquotaIndetraibile != 0 || aliquotaIva.AliquotaACosto != 0)
                                {
                                    importoImposta = mDocumentoOperativoEntity.ValutaBase.CalcolaImposta(mDocumentoOperativoEntity.CambioDocumentoEDI.ControValoreUnitarioVB(riga.ValoreUnitario), mDocumentoOperativoEntity.CastellettoIvaEDI.LeggiAliquota(riga.Iva));
                                    if (aliquotaIva.AliquotaIndetraibile != 0)
                                        impostaIndetraibile = mDocumentoOperativoEntity.CambioDocumentoEDI.ValutaDocumento.CalcolaImposta(importoImposta, aliquotaIva.AliquotaIndetraibile);
                                    
                                    if (aliquotaIva.AliquotaACosto != 0)
                                        impostaCosto = mDocumentoOperativoEntity.CambioDocumentoEDI.ValutaDocumento.CalcolaImposta(importoImposta, aliquotaIva.AliquotaACosto);
                                   
                                    // Replaces the full tax with just the non-deductible plus
                                    // at-cost shares. The deductible remainder of the tax is not
                                    // added to the value.
                                    importoImposta = impostaIndetraibile + impostaCosto;
                                }
                                
                            }
                        }
                        // importoImposta is added to the source unit value, and
                        // ControValoreUnitarioVB converts the sum. With no applicable share
                        // importoImposta is still 0 from the reset, and the value is simply the
                        // converted price.
                        newRowDoc.ValoreUnitario = mDocumentoOperativoEntity.CambioDocumentoEDI.ControValoreUnitarioVB(riga.ValoreUnitario + importoImposta);
                    }
                    // Discounts are copied only inside the valued branch, together with the unit
                    // value they apply to.
                    newRowDoc.Sconto1 = riga.Sconto1;
                    newRowDoc.Sconto2 = riga.Sconto2;
                    newRowDoc.Sconto3 = riga.Sconto3;
                    newRowDoc.Sconto4 = riga.Sconto4;
                    newRowDoc.ScontoAValore = riga.ScontoAValore;
                }
                // Each movement row keeps the source row id, which is the link used to trace the
                // movement back to its originating row.
                newRowDoc.IdRigaDocumentoCollegato = riga.IdRiga;

                // Price-list references are kept only for VAT-exclusive documents whose currency
                // equals the base currency. For Magazzino-family documents the row is also cast to
                // RigaDocumentoVendita to copy the purchase price list and supplier. Rows of such
                // documents must be of that type, or the cast throws InvalidCastException.
                if (!mDocumentoOperativoEntity.ValoreUnitarioIvato && mDocumentoOperativoEntity.ValutaDocumento.Divisa == mDocumentoOperativoEntity.ValutaBase.Divisa)
                {
                    newRowDoc.IdListino = riga.IdListino;
                    
                    if(mDocumentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.Magazzino)
                    {
                        newRowDoc.IdListinoAcquisto = ((RigaDocumentoVendita)riga).IdListinoAcquisto;
                        newRowDoc.IdAnagraficaFornitore = ((RigaDocumentoVendita)riga).IdAnagraficaFornitore;
                    }
                }

                newRowDoc.IdPromozione = riga.IdPromozione;
                newRowDoc.QuantitaPagata = riga.QuantitaPagata;
                newRowDoc.QuantitaTotale = riga.QuantitaTotale;
                // Per-row analytic fields are copied only when the AnaliticaCommesse module is
                // licensed. Without it, these row fields keep their defaults even though the
                // header commessa was copied.
                if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
                {
                    newRowDoc.CausaleAnalitica = riga.CausaleAnalitica;
                    newRowDoc.ContoAnaliticoCOM = riga.ContoAnaliticoCOM;
                    newRowDoc.Commessa = riga.Commessa;
                    newRowDoc.SottoCommessa = riga.Sottocommessa;
                    newRowDoc.LineaProdotto = riga.LineaProdotto;
                    newRowDoc.UnitaBusiness = riga.UnitaBusiness;
                    newRowDoc.CategoriaMerceologica = riga.CategoriaMerceologica;
                }

                // Row totals are computed once value, discounts and quantities are in place, and
                // before the details are attached.
                mMovimentoMagazzinoEntity.CalcolaTotaliRiga(newRowDoc);

                RigaDettaglioMovimentazioneBase newRowDetaglioDoc = null;
                // A source detail belongs to this row when its IdRiga matches and its IdDocumento
                // is either 0 or the source document id. A value of 0 covers details that carry no
                // document id yet. ToList materialises the filter before the loop adds to the
                // target collection.
                foreach (var rowDettaglioDoc in mDocumentoOperativoEntity.DettagliMovimentazione
                                            .Where((a) => (a.IdDocumento == 0 || a.IdDocumento == mDocumentoOperativoEntity.IdDocumento) && a.IdRiga == riga.IdRiga).ToList())
                {
                    // Each detail is a new object rather than the source instance. It is re-keyed
                    // to the target document and to the new row's IdRiga, and it keeps the source
                    // detail and movement numbers, their link, lots, serials, coordinates,
                    // variants and attributes.
                    newRowDetaglioDoc = new RigaDettaglioMovimentazioneBase();
                    newRowDetaglioDoc.IdDocumento = mMovimentoMagazzinoEntity.IdDocumento;
                    newRowDetaglioDoc.IdRiga = newRowDoc.IdRiga;
                    newRowDetaglioDoc.NrDettaglio = rowDettaglioDoc.NrDettaglio;
                    newRowDetaglioDoc.NrDettaglioMovimentazione = rowDettaglioDoc.NrDettaglioMovimentazione;
                    newRowDetaglioDoc.NrDettaglioMovimentazioneLink = rowDettaglioDoc.NrDettaglioMovimentazioneLink;
                    newRowDetaglioDoc.NrRigaDettaglioFiltrato = rowDettaglioDoc.NrRigaDettaglioFiltrato;
                    newRowDetaglioDoc.QtaDettaglio = rowDettaglioDoc.QtaDettaglio;
                    newRowDetaglioDoc.QtaDettaglioBase = rowDettaglioDoc.QtaDettaglioBase;
                    newRowDetaglioDoc.QtaGiacenza = rowDettaglioDoc.QtaGiacenza;
                    newRowDetaglioDoc.QtaGiacenzaBase = rowDettaglioDoc.QtaGiacenzaBase;
                    newRowDetaglioDoc.FattoreConversione = rowDettaglioDoc.FattoreConversione;
                    newRowDetaglioDoc.QtaNonFatturata = rowDettaglioDoc.QtaNonFatturata;
                    newRowDetaglioDoc.QtaNonFatturataBase = rowDettaglioDoc.QtaNonFatturataBase;
                    newRowDetaglioDoc.IdLotto = rowDettaglioDoc.IdLotto;
                    newRowDetaglioDoc.Lotto = rowDettaglioDoc.Lotto;
                    newRowDetaglioDoc.IdMatricola = rowDettaglioDoc.IdMatricola;
                    newRowDetaglioDoc.Matricola = rowDettaglioDoc.Matricola;
                    newRowDetaglioDoc.MatricolaEsterna = rowDettaglioDoc.MatricolaEsterna;
                    newRowDetaglioDoc.Anno = rowDettaglioDoc.Anno;
                    newRowDetaglioDoc.IdCoordinataX = rowDettaglioDoc.IdCoordinataX;
                    newRowDetaglioDoc.IdCoordinataY = rowDettaglioDoc.IdCoordinataY;
                    newRowDetaglioDoc.IdCoordinataZ = rowDettaglioDoc.IdCoordinataZ;
                    newRowDetaglioDoc.IdCoordinataW = rowDettaglioDoc.IdCoordinataW;
                    newRowDetaglioDoc.CoordinataX = rowDettaglioDoc.CoordinataX;
                    newRowDetaglioDoc.CoordinataY = rowDettaglioDoc.CoordinataY;
                    newRowDetaglioDoc.CoordinataZ = rowDettaglioDoc.CoordinataZ;
                    newRowDetaglioDoc.CoordinataW = rowDettaglioDoc.CoordinataW;
                    newRowDetaglioDoc.IdVariante1 = rowDettaglioDoc.IdVariante1;
                    newRowDetaglioDoc.IdVariante2 = rowDettaglioDoc.IdVariante2;
                    newRowDetaglioDoc.IdVariante3 = rowDettaglioDoc.IdVariante3;
                    newRowDetaglioDoc.IdVariante4 = rowDettaglioDoc.IdVariante4;
                    newRowDetaglioDoc.IdVariante5 = rowDettaglioDoc.IdVariante5;
                    newRowDetaglioDoc.Variante1 = rowDettaglioDoc.Variante1;
                    newRowDetaglioDoc.Variante2 = rowDettaglioDoc.Variante2;
                    newRowDetaglioDoc.Variante3 = rowDettaglioDoc.Variante3;
                    newRowDetaglioDoc.Variante4 = rowDettaglioDoc.Variante4;
                    newRowDetaglioDoc.Variante5 = rowDettaglioDoc.Variante5;
                    newRowDetaglioDoc.Attributo = rowDettaglioDoc.Attributo;
                    newRowDetaglioDoc.Commessa = rowDettaglioDoc.Commessa;
                    newRowDetaglioDoc.SottoCommessa = rowDettaglioDoc.SottoCommessa;
                    newRowDetaglioDoc.RigaSostituita = rowDettaglioDoc.RigaSostituita;
                    newRowDetaglioDoc.FlagQtaDisponibile = rowDettaglioDoc.FlagQtaDisponibile;
                    newRowDetaglioDoc.AttributoText1 = rowDettaglioDoc.AttributoText1;
                    newRowDetaglioDoc.AttributoText2 = rowDettaglioDoc.AttributoText2;
                    newRowDetaglioDoc.AttributoText3 = rowDettaglioDoc.AttributoText3;
                    newRowDetaglioDoc.AttributoText4 = rowDettaglioDoc.AttributoText4;
                    newRowDetaglioDoc.AttributoText5 = rowDettaglioDoc.AttributoText5;
                    newRowDetaglioDoc.AttributoText6 = rowDettaglioDoc.AttributoText6;
                    newRowDetaglioDoc.AttributoText7 = rowDettaglioDoc.AttributoText7;
                    newRowDetaglioDoc.AttributoText8 = rowDettaglioDoc.AttributoText8;
                    newRowDetaglioDoc.AttributoText9 = rowDettaglioDoc.AttributoText9;
                    newRowDetaglioDoc.AttributoText10 = rowDettaglioDoc.AttributoText10;
                    newRowDetaglioDoc.AttributoNum1 = rowDettaglioDoc.AttributoNum1;
                    newRowDetaglioDoc.AttributoNum2 = rowDettaglioDoc.AttributoNum2;
                    newRowDetaglioDoc.AttributoNum3 = rowDettaglioDoc.AttributoNum3;
                    newRowDetaglioDoc.AttributoNum4 = rowDettaglioDoc.AttributoNum4;
                    newRowDetaglioDoc.AttributoNum5 = rowDettaglioDoc.AttributoNum5;
                    newRowDetaglioDoc.AttributoDate1 = rowDettaglioDoc.AttributoDate1;
                    newRowDetaglioDoc.AttributoDate2 = rowDettaglioDoc.AttributoDate2;
                    newRowDetaglioDoc.AttributoDate3 = rowDettaglioDoc.AttributoDate3;
                    newRowDetaglioDoc.AttributoDate4 = rowDettaglioDoc.AttributoDate4;
                    newRowDetaglioDoc.AttributoDate5 = rowDettaglioDoc.AttributoDate5;
                    newRowDetaglioDoc.AttributoBool1 = rowDettaglioDoc.AttributoBool1;
                    newRowDetaglioDoc.AttributoBool2 = rowDettaglioDoc.AttributoBool2;
                    newRowDetaglioDoc.AttributoBool3 = rowDettaglioDoc.AttributoBool3;
                    newRowDetaglioDoc.AttributoBool4 = rowDettaglioDoc.AttributoBool4;
                    newRowDetaglioDoc.AttributoBool5 = rowDettaglioDoc.AttributoBool5;
                    newRowDetaglioDoc.AttributoBool6 = rowDettaglioDoc.AttributoBool6;
                    newRowDetaglioDoc.AttributoBool7 = rowDettaglioDoc.AttributoBool7;
                    newRowDetaglioDoc.AttributoBool8 = rowDettaglioDoc.AttributoBool8;
                    newRowDetaglioDoc.AttributoBool9 = rowDettaglioDoc.AttributoBool9;
                    newRowDetaglioDoc.AttributoBool10 = rowDettaglioDoc.AttributoBool10;
                    newRowDetaglioDoc.StatoQualita = rowDettaglioDoc.StatoQualita;

                    mMovimentoMagazzinoEntity.DettagliMovimentazione.Add(newRowDetaglioDoc);
                }

                // Marks every detail in the target as Added, including those from earlier rows.
                // Because it runs on each row, every detail carries EntityState.Added once the
                // loop ends.
                mMovimentoMagazzinoEntity.DettagliMovimentazione.ForEach((a) => a.State = EntityState.Added);
            }

            // Document totals are recalculated once, after all rows and details exist.
            mMovimentoMagazzinoEntity.CalcolaTotali();
        }

        /// <summary>
        /// Modifica della testata in base ai parametri ricevuti
        /// </summary>
        protected virtual void PrepareTestaMovimentoAvanzamento()
        {
            // The causale is resolved at the progress registration date and applied through
            // SetCausaleMagazzinoTesta after its code is written. The header deposit starts as the
            // progress deposit and may be replaced just below.
            CausaleMagazzinoResult causale = AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, mMovimentoMagazzinoAvanzamentoOrdineProduzione.Causale, mMovimentoMagazzinoAvanzamentoOrdineProduzione.DataRegistrazione, false);
            mMovimentoMagazzinoEntity.CausaleMagazzino = mMovimentoMagazzinoAvanzamentoOrdineProduzione.Causale;
            mMovimentoMagazzinoEntity.SetCausaleMagazzinoTesta(causale, false);
            mMovimentoMagazzinoEntity.Deposito = mMovimentoMagazzinoAvanzamentoOrdineProduzione.Deposito;

            // For a deposit (Versamento) with the Qualita module licensed, the finished-product
            // row is the first row whose TipoFiglio is Padre; First throws
            // InvalidOperationException if there is none. When that article's inspection class has
            // any cycle row with ControlloVersamento, the header deposit becomes the class's
            // DepositoAccettazione.
            if (mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoAvanzamento == TipoAvanzamento.Versamento)
            {
                if(LicenseHelper.IsEnabled(ModuliGestionali.Qualita)) 
                {
                    RigaDocumentoAvanzamento rigaDoc = mMovimentoMagazzinoAvanzamentoOrdineProduzione.Righe.Where(a => a.TipoFiglio == TipoRigaLegameDistintaBase.Padre).First();
                    Common.ProdottiArticoli prodotto = AlbeTorCommon.GetProdottiArticoli(AlbeTor, rigaDoc.Articolo);
                    if (!prodotto.IsValid)
                        return;

                    // An IdClasseCollaudo of 0 or less means the article has no inspection class,
                    // and the progress deposit is kept.
                    if (prodotto.IdClasseCollaudo > 0)
                    {
                        ClasseCollaudi classeCollaudo = AlbeTorGestioneQualita.GetClasseCollaudo(AlbeTor, prodotto.IdClasseCollaudo);
                        if (classeCollaudo.IsValid)
                        {
                            if (classeCollaudo.RigheCicliCollaudo.Any(a => a.ControlloVersamento))
                                mMovimentoMagazzinoEntity.Deposito = classeCollaudo.DepositoAccettazione;
                        }
                    }
                }
            }

            // The link type is fixed to AvanzamentoFeedBack, and both the document date and the
            // registration date take the progress registration date.
            mMovimentoMagazzinoEntity.TipoDocumentoCollegato = TipologiaDocumento.AvanzamentoFeedBack;
            mMovimentoMagazzinoEntity.IdDocumentoCollegato = mMovimentoMagazzinoAvanzamentoOrdineProduzione.IdDocumento;
            mMovimentoMagazzinoEntity.DataDocumento = mMovimentoMagazzinoAvanzamentoOrdineProduzione.DataRegistrazione;
            mMovimentoMagazzinoEntity.DataRegistrazione = mMovimentoMagazzinoAvanzamentoOrdineProduzione.DataRegistrazione;
            mMovimentoMagazzinoEntity.SetCambioDocumento(AlbeTorCommon.GetCambio(AlbeTor));

            // The progress type and its Prelievo flag are stored on the header so that later
            // processing of the movement can tell picking from deposit.
            mMovimentoMagazzinoEntity.TipoAvanzamento = mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoAvanzamento;
            mMovimentoMagazzinoEntity.OrdineProduzioneCollegatoUsaPrelievo = mMovimentoMagazzinoAvanzamentoOrdineProduzione.Prelievo;

            // Only Prelievo and Versamento set a comment, each followed by the order number. Any
            // other progress type leaves Commento as it was on the target.
            if (mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoAvanzamento == TipoAvanzamento.Prelievo)
            {
                mMovimentoMagazzinoEntity.Commento = "Prelievo da Ordine Nr. " + mMovimentoMagazzinoAvanzamentoOrdineProduzione.NumeroDocumento;
            }
            if (mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoAvanzamento == TipoAvanzamento.Versamento)
            {
                mMovimentoMagazzinoEntity.Commento = "Versamento da Ordine Nr. " + mMovimentoMagazzinoAvanzamentoOrdineProduzione.NumeroDocumento;
            }

            mMovimentoMagazzinoEntity.NumeroDocumento = mMovimentoMagazzinoAvanzamentoOrdineProduzione.NumeroDocumento;

            // With AnaliticaCommesse licensed, a deposit that asks for analytic movements copies
            // the commessa causale and applies its defaults through SetDefaultCausaleAnalitica. It
            // also copies commessa, sottocommessa and the detailed flag. A picking instead clears
            // the commessa fields and disables the commessa movement. Other combinations leave the
            // header analytic fields untouched.
            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
            {
                if (mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoAvanzamento == TipoAvanzamento.Versamento && mMovimentoMagazzinoAvanzamentoOrdineProduzione.GeneraAnaliticaComPrelVers == true)
                {
                    mMovimentoMagazzinoEntity.CausaleAnaliticaCommessa = mMovimentoMagazzinoAvanzamentoOrdineProduzione.CausaleCommessa;
                    CausaleMovimentoAnalitico causaleAnaliticaComRow = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, mMovimentoMagazzinoAvanzamentoOrdineProduzione.CausaleCommessa);
                    mMovimentoMagazzinoEntity.SetDefaultCausaleAnalitica(causaleAnaliticaComRow);
                    mMovimentoMagazzinoEntity.GeneraMovimentoCommessa = mMovimentoMagazzinoAvanzamentoOrdineProduzione.GeneraAnaliticaComPrelVers;
                    mMovimentoMagazzinoEntity.MovimentoAnaliticoDettagliato = mMovimentoMagazzinoAvanzamentoOrdineProduzione.MovimentoAnaliticoDettagliato;
                    mMovimentoMagazzinoEntity.Commessa = mMovimentoMagazzinoAvanzamentoOrdineProduzione.Commessa;
                    mMovimentoMagazzinoEntity.SottoCommessa = mMovimentoMagazzinoAvanzamentoOrdineProduzione.SottoCommessa;

                }
                else if (mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoAvanzamento == TipoAvanzamento.Prelievo)
                {
                    mMovimentoMagazzinoEntity.GeneraMovimentoCommessa = false;
                    mMovimentoMagazzinoEntity.CausaleAnaliticaCommessa = "";
                    mMovimentoMagazzinoEntity.Commessa = "";
                    mMovimentoMagazzinoEntity.SottoCommessa = "";
                }
            }
            
        }

        /// <summary>
        /// Modifica delle righe in base ai parametri ricevuti
        /// </summary>
        protected virtual void PrepareRigheMovimentoAvanzamento()
        {
            // Company production parameters are read once. Their GestisciSfrido switch is one of
            // the conditions for creating scrap rows.
            ParametriAziendaProduzione parametriAziendaProduzioneRow = AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);
            RigaDocumento newRowDoc;
            // Counter for new row ids, starting at 1. It advances by one per movement row and by
            // one more when a scrap row is added, so the scrap row takes the id right after its
            // component. Example: parent 1, component with scrap 2, its scrap row 3, next
            // component 4.
            Int32 idRigaProdotto = 1;
            // rigaPadre is assigned only at the end of the parent row's iteration, and the
            // component formulas divide by rigaPadre.Quantita. For a deposit, the Padre row must
            // therefore come before its components in Righe.
            RigaDocumentoAvanzamento rigaPadre = null;
            // totale accumulates component value per unit of finished product. totaleAnalitico
            // accumulates the part that feeds the analytic value. valoreUnitarioComponente keeps
            // the unit value of the last row that was added to the analytic total.
            decimal totale = 0;
            decimal totaleAnalitico = 0;
            decimal importoCosto = 0;
            decimal valoreUnitarioComponente = 0;
            // Holds the new IdRiga of the finished-product row, so each component row of a deposit
            // can point back to it.
            int idRigaVersato = 0;
            foreach (RigaDocumentoAvanzamento riga in mMovimentoMagazzinoAvanzamentoOrdineProduzione.Righe)
            {
                // Only Padre, Ciclo and MateriaPrima rows produce movement rows. Rows of any other
                // TipoFiglio are skipped entirely and consume no row id.
                if (riga.TipoFiglio == TipoRigaLegameDistintaBase.Padre || riga.TipoFiglio == TipoRigaLegameDistintaBase.Ciclo || riga.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima)
                {
                    newRowDoc = (RigaDocumento)mMovimentoMagazzinoEntity.GetRigheDocumento<RigaDocumento>().CreateRow();
                    mMovimentoMagazzinoEntity.GetRigheDocumento<RigaDocumento>().Add(newRowDoc);

                    // Scrap applies only to component rows of a deposit, and only when the company
                    // parameters enable it and the row has a non-zero scrap percentage. A parent
                    // row or any picking row never gets a scrap row.
                    bool sfrido = mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoAvanzamento == TipoAvanzamento.Versamento
                                    && riga.TipoFiglio != TipoRigaLegameDistintaBase.Padre
                                    && parametriAziendaProduzioneRow.GestisciSfrido && riga.PercentualeSfrido != 0;

                    // The scrap holders are created for every row but are filled and added to the
                    // target only when sfrido is true.
                    RigaDocumento rigaDocumentoSfrido = new RigaDocumento();
                    List<RigaDettaglioMovimentazioneBase> righeDettaglioMagazzinoSfrido = new List<RigaDettaglioMovimentazioneBase>();
                    List<Common.RigaDettaglioEvasioneCommon> righeEvasioneMagazzinoSfrido = new List<Common.RigaDettaglioEvasioneCommon>();

                    newRowDoc.IdDocumento = mMovimentoMagazzinoEntity.IdDocumento;
                    newRowDoc.IdRiga = idRigaProdotto;
                    newRowDoc.Articolo = riga.Articolo;

                    RigaMovimentoResult ctnRigaMovimento;
                    // The entity fills the new row from GetRigaMovimentoResult through
                    // SetRigaDocumento before the explicit copies below. Any field assigned
                    // afterwards replaces what that call set.
                    ctnRigaMovimento = AlbeTorCommon.GetRigaMovimentoResult(AlbeTor, riga, mMovimentoMagazzinoEntity, false);
                    mMovimentoMagazzinoEntity.SetRigaDocumento(newRowDoc, ctnRigaMovimento);

                    // On a deposit the parent row's new IdRiga is remembered, and each later
                    // component row points to it through RigaCollegata.
                    if (mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoAvanzamento == TipoAvanzamento.Versamento)
                    {
                        if (riga.TipoFiglio == TipoRigaLegameDistintaBase.Padre)
                            idRigaVersato = newRowDoc.IdRiga;
                        else
                            newRowDoc.RigaCollegata = idRigaVersato;
                    }

                    // Row commessa values are copied only for licensed deposits that request
                    // analytic movements, matching the header condition.
                    if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse) == true
                           && mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoAvanzamento == TipoAvanzamento.Versamento
                           && mMovimentoMagazzinoAvanzamentoOrdineProduzione.GeneraAnaliticaComPrelVers)
                    {
                        newRowDoc.Commessa = riga.Commessa;
                        newRowDoc.SottoCommessa = riga.SottoCommessa;
                    }
                    newRowDoc.Descrizione = riga.Descrizione;
                    newRowDoc.RigaImportata = true;
                    newRowDoc.Causale1 = riga.Causale1;
                    newRowDoc.Causale1_FlagQtaDisponibile = riga.Causale1_FlagQtaDisponibile;
                    newRowDoc.Causale1_MovimentoDaDepositoADeposito = riga.Causale1_MovimentoDaDepositoADeposito;
                    // Only a picking carries a second causale and, further down, a second deposit.
                    // Deposit rows move on a single causale and deposit.
                    if (mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoAvanzamento == TipoAvanzamento.Prelievo)
                    {
                        newRowDoc.Causale2 = riga.Causale2;
                        newRowDoc.Causale2_FlagQtaDisponibile = riga.Causale2_FlagQtaDisponibile;
                        newRowDoc.Causale2_MovimentoDaDepositoADeposito = riga.Causale2_MovimentoDaDepositoADeposito;
                    }
                    newRowDoc.GestitoLotti = riga.GestitoLotti;
                    newRowDoc.LottiAutomatici = riga.LottiAutomatici;
                    newRowDoc.GeneraCodiceLottoPreSalvataggio = riga.GeneraCodiceLottoPreSalvataggio;
                    newRowDoc.LottiCaricoAutomatico = riga.LottiCaricoAutomatico;
                    newRowDoc.LottiScaricoAutomatico = riga.LottiScaricoAutomatico;
                    newRowDoc.ClasseNumerazioneLotti = riga.ClasseNumerazioneLotti;
                    newRowDoc.GestitoMatricole = riga.GestitoMatricole;
                    newRowDoc.MatricoleAutomatiche = riga.MatricoleAutomatiche;
                    newRowDoc.GeneraCodiceMatricolaPreSalvataggio = riga.GeneraCodiceMatricolaPreSalvataggio;
                    newRowDoc.MatricoleCaricoAutomatico = riga.MatricoleCaricoAutomatico;
                    newRowDoc.MatricoleScaricoAutomatico = riga.MatricoleScaricoAutomatico;
                    newRowDoc.ClasseNumerazioneMatricole = riga.ClasseNumerazioneMatricole;
                    newRowDoc.Deposito1 = riga.Deposito1;
                    newRowDoc.Deposito1_GestisceUbicazioni = riga.Deposito1_GestisceUbicazioni;
                    newRowDoc.Deposito1_NumeroCoordinate = riga.Deposito1_NumeroCoordinate;
                    newRowDoc.Deposito1_UbicazioniFacoltative = riga.Deposito1_UbicazioniFacoltative;

                    // For the finished-product row of a deposit under the Qualita module,
                    // DepositoDefault keeps the original deposit. Deposito1 may then be switched
                    // to the inspection class's acceptance deposit, along with that deposit's
                    // location settings read through GetDeposito.
                    if (mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoAvanzamento == TipoAvanzamento.Versamento 
                         && riga.TipoFiglio == TipoRigaLegameDistintaBase.Padre
                         && LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
                    {
                        newRowDoc.DepositoDefault = riga.Deposito1;
                        Common.ProdottiArticoli prodotto = AlbeTorCommon.GetProdottiArticoli(AlbeTor, riga.Articolo);
                        if (!prodotto.IsValid)
                            return;

                        if (prodotto.IdClasseCollaudo > 0)
                        {
                            ClasseCollaudi classeCollaudo = AlbeTorGestioneQualita.GetClasseCollaudo(AlbeTor, prodotto.IdClasseCollaudo);
                            if (classeCollaudo.IsValid)
                            {
                                if (classeCollaudo.RigheCicliCollaudo.Any(a => a.ControlloVersamento))
                                {
                                    Common.Deposito depositoAccettazione = Common.AlbeTorCommon.GetDeposito(AlbeTor, classeCollaudo.DepositoAccettazione);

                                    newRowDoc.Deposito1 = classeCollaudo.DepositoAccettazione;
                                    newRowDoc.Deposito1_GestisceUbicazioni = depositoAccettazione.GestisceUbicazioni;
                                    newRowDoc.Deposito1_NumeroCoordinate = depositoAccettazione.NumeroCoordinate;
                                    newRowDoc.Deposito1_UbicazioniFacoltative = depositoAccettazione.UbicazioniFacoltative;
                                }
                            }
                        }
                    }

                    // Each component adds its unit value scaled by its quantity per unit of the
                    // parent. Example: with parent quantity 10, a component of quantity 20 at unit
                    // value 3 adds 3 × (20 / 10) = 6 to totale.
                    if (mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoAvanzamento == TipoAvanzamento.Versamento && riga.TipoFiglio != TipoRigaLegameDistintaBase.Padre)
                    {
                        totale = totale + (riga.ValoreUnitario * (riga.Quantita / rigaPadre.Quantita));
                        // With Costo valuation, every component that is not MessaPronta counts
                        // toward the analytic total. With ComponentiPadri only MateriaPrima rows
                        // count, and with ComponentiPadriCicli both MateriaPrima and Ciclo rows
                        // count. Nessuno adds nothing. Every case also requires the
                        // AnaliticaCommesse license and GeneraAnaliticaComPrelVers.
                        if (mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoValorizzazioneAnalitica == TipoValorizzazioneAnalitica.Costo)
                        {
                            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse) && mMovimentoMagazzinoAvanzamentoOrdineProduzione.GeneraAnaliticaComPrelVers && riga.Provenienza != TipoProvenienza.MessaPronta)
                            {
                                totaleAnalitico = totaleAnalitico + (riga.ValoreUnitario * (riga.Quantita / rigaPadre.Quantita));
                                valoreUnitarioComponente = riga.ValoreUnitario;
                            }
                        }
                        else if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse) && mMovimentoMagazzinoAvanzamentoOrdineProduzione.GeneraAnaliticaComPrelVers && mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoValorizzazioneAnalitica != TipoValorizzazioneAnalitica.Nessuno)
                        {
                            if ((mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoValorizzazioneAnalitica == TipoValorizzazioneAnalitica.ComponentiPadri && riga.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima)
                                || (mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoValorizzazioneAnalitica == TipoValorizzazioneAnalitica.ComponentiPadriCicli && (riga.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima || riga.TipoFiglio == TipoRigaLegameDistintaBase.Ciclo)))
                            {
                                totaleAnalitico = totaleAnalitico + (riga.ValoreUnitario * (riga.Quantita / rigaPadre.Quantita));
                                valoreUnitarioComponente = riga.ValoreUnitario;
                            }
                        }
                    }
                    // The second deposit and its location settings are copied only for a picking,
                    // matching the second causale above.
                    if (mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoAvanzamento == TipoAvanzamento.Prelievo)
                    {
                        newRowDoc.Deposito2 = riga.Deposito2;
                        newRowDoc.Deposito2_GestisceUbicazioni = riga.Deposito2_GestisceUbicazioni;
                        newRowDoc.Deposito2_NumeroCoordinate = riga.Deposito2_NumeroCoordinate;
                        newRowDoc.Deposito2_UbicazioniFacoltative = riga.Deposito2_UbicazioniFacoltative;
                    }

                    newRowDoc.UnitaMisura = riga.UnitaMisura;
                    newRowDoc.GestitoVarianti = riga.GestitoVarianti;
                    newRowDoc.NumeroVarianti = riga.NumeroVarianti;
                    newRowDoc.IdRigaDocumentoCollegato = riga.IdRiga;
                    newRowDoc.FattoreConversione = riga.FattoreConversione;
                    newRowDoc.FattoreConversioneVariabile = riga.FattoreConversioneVariabile;
                    // The scrap row is copied from newRowDoc at this point, before ValoreUnitario
                    // and the quantities below are written. Its quantities are then computed from
                    // the source row and the scrap percentage, not from newRowDoc.
                    if (sfrido)
                        rigaDocumentoSfrido = PrepareRigaSfridoMovimentoAvanzamento(newRowDoc, riga);

                    newRowDoc.ValoreUnitario = riga.ValoreUnitario;
                    newRowDoc.Quantita = riga.Quantita;
                    newRowDoc.QuantitaBase = riga.QuantitaBase;
                    newRowDoc.QuantitaNonFatturata = riga.QuantitaNonFatturata;
                    newRowDoc.QuantitaNonFatturataBase = riga.QuantitaNonFatturata;
                    // Net quantity is the source quantity minus its non-invoiced part; for
                    // example, 10 - 2 gives 8.
                    newRowDoc.QuantitaNetta = riga.Quantita - riga.QuantitaNonFatturata;

                    // Row totals are computed after value and quantities, and before details are
                    // attached.
                    mMovimentoMagazzinoEntity.CalcolaTotaliRiga(newRowDoc);

                    // In detailed analytic mode, component rows (source IdRiga above 1) that are
                    // not MessaPronta receive valoreUnitarioComponente. That is the unit value of
                    // the most recent row counted in the analytic total, which is this row when it
                    // was counted.
                    if (mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoAvanzamento == TipoAvanzamento.Versamento && mMovimentoMagazzinoAvanzamentoOrdineProduzione.MovimentoAnaliticoDettagliato && LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse) && mMovimentoMagazzinoAvanzamentoOrdineProduzione.GeneraAnaliticaComPrelVers && riga.IdRiga > 1 && riga.Provenienza != TipoProvenienza.MessaPronta)
                        newRowDoc.ValoreUnitarioAnalitico = valoreUnitarioComponente;

                    // These remaining quantities are shared by every movement detail of this row
                    // and are consumed as fictitious details allocate their fulfilment rows.
                    decimal qtaResiduaLoop = riga.Quantita;

                    decimal qtaResiduaBaseLoop = riga.QuantitaBase;

                    RigaDettaglioMovimentazioneBase newRowDetaglioDoc = null;
                    // Details match on row id and article, and only those with a positive detail
                    // quantity are moved.
                    foreach (var rowDettagliMovimentazione in mMovimentoMagazzinoAvanzamentoOrdineProduzione.DettagliMovimentazione.Where((a) => a.IdRiga == riga.IdRiga && a.Articolo == riga.Articolo && a.QtaDettaglio > 0))
                    {
                        newRowDetaglioDoc = new RigaDettaglioMovimentazioneBase();
                        newRowDetaglioDoc.IdDocumento = mMovimentoMagazzinoEntity.IdDocumento;
                        newRowDetaglioDoc.IdRiga = newRowDoc.IdRiga;
                        newRowDetaglioDoc.NrDettaglio = rowDettagliMovimentazione.NrDettaglio;
                        newRowDetaglioDoc.NrDettaglioMovimentazione = rowDettagliMovimentazione.NrDettaglioMovimentazione;
                        newRowDetaglioDoc.NrDettaglioMovimentazioneLink = rowDettagliMovimentazione.NrDettaglioMovimentazioneLink;
                        newRowDetaglioDoc.NrRigaDettaglioFiltrato = rowDettagliMovimentazione.NrRigaDettaglioFiltrato;
                        newRowDetaglioDoc.Articolo = rowDettagliMovimentazione.Articolo;
                        newRowDetaglioDoc.IdLotto = rowDettagliMovimentazione.IdLotto;
                        newRowDetaglioDoc.Lotto = rowDettagliMovimentazione.Lotto;
                        newRowDetaglioDoc.IdMatricola = rowDettagliMovimentazione.IdMatricola;
                        newRowDetaglioDoc.Matricola = rowDettagliMovimentazione.Matricola;
                        newRowDetaglioDoc.IdCoordinataX = rowDettagliMovimentazione.IdCoordinataX;
                        newRowDetaglioDoc.IdCoordinataY = rowDettagliMovimentazione.IdCoordinataY;
                        newRowDetaglioDoc.IdCoordinataZ = rowDettagliMovimentazione.IdCoordinataZ;
                        newRowDetaglioDoc.IdCoordinataW = rowDettagliMovimentazione.IdCoordinataW;
                        newRowDetaglioDoc.IdVariante1 = rowDettagliMovimentazione.IdVariante1;
                        newRowDetaglioDoc.IdVariante2 = rowDettagliMovimentazione.IdVariante2;
                        newRowDetaglioDoc.IdVariante3 = rowDettagliMovimentazione.IdVariante3;
                        newRowDetaglioDoc.IdVariante4 = rowDettagliMovimentazione.IdVariante4;
                        newRowDetaglioDoc.IdVariante5 = rowDettagliMovimentazione.IdVariante5;
                        newRowDetaglioDoc.Attributo = rowDettagliMovimentazione.Attributo;
                        newRowDetaglioDoc.Commessa = rowDettagliMovimentazione.Commessa;
                        newRowDetaglioDoc.SottoCommessa = rowDettagliMovimentazione.SottoCommessa;
                        newRowDetaglioDoc.DescrizioneLottoMatricola = rowDettagliMovimentazione.DescrizioneLottoMatricola;
                        newRowDetaglioDoc.DataProduzione = rowDettagliMovimentazione.DataProduzione;
                        newRowDetaglioDoc.DataScadenza = rowDettagliMovimentazione.DataScadenza;
                        newRowDetaglioDoc.DataCarico = rowDettagliMovimentazione.DataCarico;
                        newRowDetaglioDoc.IdFornitoreLottoMatricola = rowDettagliMovimentazione.IdFornitoreLottoMatricola;
                        newRowDetaglioDoc.Riferimento = rowDettagliMovimentazione.Riferimento;
                        newRowDetaglioDoc.StatoQualita = rowDettagliMovimentazione.StatoQualita;
                        
                        // Detail number 1 takes the availability flag of the first causale, and
                        // any other detail number takes that of the second.
                        if (rowDettagliMovimentazione.NrDettaglio == 1)
                            newRowDetaglioDoc.FlagQtaDisponibile = riga.Causale1_FlagQtaDisponibile;
                        else
                            newRowDetaglioDoc.FlagQtaDisponibile = riga.Causale2_FlagQtaDisponibile;
                        newRowDetaglioDoc.FattoreConversione = rowDettagliMovimentazione.FattoreConversione;

                        // The scrap detail is built from the source detail quantities, before a
                        // fictitious detail's quantity is replaced below.
                        if (sfrido)
                        {
                            RigaDettaglioMovimentazioneBase rigaDettagliMovimentazioneMagazzinoSfrido = PrepareRigaDettaglioMovimentazioneSfridoMovimentoAvanzamento(newRowDetaglioDoc, rowDettagliMovimentazione.QtaDettaglio, rowDettagliMovimentazione.QtaDettaglioBase, riga.PercentualeSfrido);
                            righeDettaglioMagazzinoSfrido.Add(rigaDettagliMovimentazioneMagazzinoSfrido);
                        }

                        // A fictitious detail on an article without serial numbers takes the whole
                        // row quantity. Otherwise the source detail quantity is kept.
                        if (rowDettagliMovimentazione.IsDettaglioFittizio && riga.GestitoMatricole == false)
                        {
                            newRowDetaglioDoc.QtaDettaglio = riga.Quantita;
                            newRowDetaglioDoc.QtaDettaglioBase = riga.QuantitaBase;
                        }
                        else
                        {
                            newRowDetaglioDoc.QtaDettaglio = rowDettagliMovimentazione.QtaDettaglio;
                            newRowDetaglioDoc.QtaDettaglioBase = rowDettagliMovimentazione.QtaDettaglioBase;
                        }
                        
                        newRowDetaglioDoc.QtaNonFatturata = rowDettagliMovimentazione.QtaNonFatturata;
                        newRowDetaglioDoc.QtaNonFatturataBase = rowDettagliMovimentazione.QtaNonFatturataBase;
                        // Net detail quantity is computed from the source detail, not from the
                        // quantity that may have just been replaced.
                        newRowDetaglioDoc.QtaNetta = rowDettagliMovimentazione.QtaDettaglio - rowDettagliMovimentazione.QtaNonFatturata;

                        // For a picking, once earlier details have used up the row quantity, the
                        // remainder is refilled to the full row quantity, so each following detail
                        // can allocate again.
                        if (mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoAvanzamento == TipoAvanzamento.Prelievo && qtaResiduaLoop == 0)
                        {
                            qtaResiduaLoop = riga.Quantita;
                            qtaResiduaBaseLoop = riga.QuantitaBase;
                        }

                        newRowDetaglioDoc.RigaSostituita = rowDettagliMovimentazione.RigaSostituita;
                        newRowDetaglioDoc.DettaglioSostituzione = rowDettagliMovimentazione.DettaglioSostituzione;
                        newRowDetaglioDoc.DettaglioFittizioDaImportazione = rowDettagliMovimentazione.DettaglioFittizioDaImportazione;
                        // A detail is marked precompiled unless it is fictitious.
                        newRowDetaglioDoc.Precompilato = !rowDettagliMovimentazione.IsDettaglioFittizio;
                        newRowDetaglioDoc.IdDocumentoCollegato = rowDettagliMovimentazione.IdDocumento;
                        newRowDetaglioDoc.IdRigaDocumentoCollegata = rowDettagliMovimentazione.IdRiga;
                        // Each detail records its source document, row and type so that it can be
                        // traced back to the progress.
                        newRowDetaglioDoc.TipoDocumentoCollegato = TipologiaDocumento.AvanzamentoFeedBack;
                        newRowDetaglioDoc.AttributoText1 = rowDettagliMovimentazione.AttributoText1;
                        newRowDetaglioDoc.AttributoText2 = rowDettagliMovimentazione.AttributoText2;
                        newRowDetaglioDoc.AttributoText3 = rowDettagliMovimentazione.AttributoText3;
                        newRowDetaglioDoc.AttributoText4 = rowDettagliMovimentazione.AttributoText4;
                        newRowDetaglioDoc.AttributoText5 = rowDettagliMovimentazione.AttributoText5;
                        newRowDetaglioDoc.AttributoText6 = rowDettagliMovimentazione.AttributoText6;
                        newRowDetaglioDoc.AttributoText7 = rowDettagliMovimentazione.AttributoText7;
                        newRowDetaglioDoc.AttributoText8 = rowDettagliMovimentazione.AttributoText8;
                        newRowDetaglioDoc.AttributoText9 = rowDettagliMovimentazione.AttributoText9;
                        newRowDetaglioDoc.AttributoText10 = rowDettagliMovimentazione.AttributoText10;
                        newRowDetaglioDoc.AttributoNum1 = rowDettagliMovimentazione.AttributoNum1;
                        newRowDetaglioDoc.AttributoNum2 = rowDettagliMovimentazione.AttributoNum2;
                        newRowDetaglioDoc.AttributoNum3 = rowDettagliMovimentazione.AttributoNum3;
                        newRowDetaglioDoc.AttributoNum4 = rowDettagliMovimentazione.AttributoNum4;
                        newRowDetaglioDoc.AttributoNum5 = rowDettagliMovimentazione.AttributoNum5;
                        newRowDetaglioDoc.AttributoDate1 = rowDettagliMovimentazione.AttributoDate1;
                        newRowDetaglioDoc.AttributoDate2 = rowDettagliMovimentazione.AttributoDate2;
                        newRowDetaglioDoc.AttributoDate3 = rowDettagliMovimentazione.AttributoDate3;
                        newRowDetaglioDoc.AttributoDate4 = rowDettagliMovimentazione.AttributoDate4;
                        newRowDetaglioDoc.AttributoDate5 = rowDettagliMovimentazione.AttributoDate5;
                        newRowDetaglioDoc.AttributoBool1 = rowDettagliMovimentazione.AttributoBool1;
                        newRowDetaglioDoc.AttributoBool2 = rowDettagliMovimentazione.AttributoBool2;
                        newRowDetaglioDoc.AttributoBool3 = rowDettagliMovimentazione.AttributoBool3;
                        newRowDetaglioDoc.AttributoBool4 = rowDettagliMovimentazione.AttributoBool4;
                        newRowDetaglioDoc.AttributoBool5 = rowDettagliMovimentazione.AttributoBool5;
                        newRowDetaglioDoc.AttributoBool6 = rowDettagliMovimentazione.AttributoBool6;
                        newRowDetaglioDoc.AttributoBool7 = rowDettagliMovimentazione.AttributoBool7;
                        newRowDetaglioDoc.AttributoBool8 = rowDettagliMovimentazione.AttributoBool8;
                        newRowDetaglioDoc.AttributoBool9 = rowDettagliMovimentazione.AttributoBool9;
                        newRowDetaglioDoc.AttributoBool10 = rowDettagliMovimentazione.AttributoBool10;

                        mMovimentoMagazzinoEntity.DettagliMovimentazione.Add(newRowDetaglioDoc);

                        Common.RigaDettaglioEvasioneCommon newRowDetaglioEvasione = null;
                        int i = 1;
                        // Open fulfilment rows of the source that match the same row, detail,
                        // movement detail and article. Only rows with QtaDettaglio above QtaEvasa
                        // are used. Count() enumerates the query once to identify the last row,
                        // and the foreach enumerates it again.
                        var righeEvasione = mMovimentoMagazzinoAvanzamentoOrdineProduzione.DettagliEvasione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == rowDettagliMovimentazione.NrDettaglio
                                        && a.NrDettaglioMovimentazione == rowDettagliMovimentazione.NrDettaglioMovimentazione && a.QtaDettaglio - a.QtaEvasa > 0 && a.Articolo == riga.Articolo);
                        int count = righeEvasione.Count();
                        int cont = 0;

                        // The remaining detail quantities start from the quantity just written on
                        // the new detail and are consumed by non-fictitious allocations.
                        decimal qtaDettaglioLoop = newRowDetaglioDoc.QtaDettaglio;
                        decimal qtaDettaglioBaseLoop = newRowDetaglioDoc.QtaDettaglioBase;
                        foreach (var rigaDettaglioEvasiono in righeEvasione)
                        {
                            // Allocation stops as soon as the relevant remaining quantity reaches
                            // zero. Fictitious details check the row-level remainder, and real
                            // details check their own.
                            if (newRowDetaglioDoc.IsDettaglioFittizio && qtaResiduaLoop <= 0)
                                break;
                            if (!newRowDetaglioDoc.IsDettaglioFittizio && qtaDettaglioLoop <= 0)
                                break;
                            cont++;
                            // qtaEvaso is the fulfilment row's total quantity, and its still-open
                            // part is qtaEvaso minus QtaEvasa.
                            decimal qtaEvaso = rigaDettaglioEvasiono.QtaDettaglio;

                            newRowDetaglioEvasione = new Common.RigaDettaglioEvasioneCommon();
                            newRowDetaglioEvasione.IdDocumento = mMovimentoMagazzinoEntity.IdDocumento;
                            newRowDetaglioEvasione.IdRiga = newRowDoc.IdRiga;
                            newRowDetaglioEvasione.NrDettaglio = rowDettagliMovimentazione.NrDettaglio;
                            newRowDetaglioEvasione.NrDettaglioMovimentazione = rowDettagliMovimentazione.NrDettaglioMovimentazione;
                            // Fulfilment numbers restart at 1 for each movement detail and rise
                            // with each row allocated.
                            newRowDetaglioEvasione.NrDettaglioEvasione = i;
                            newRowDetaglioEvasione.TipoDocumentoCollegato = TipologiaDocumento.AvanzamentoFeedBack;
                            newRowDetaglioEvasione.IdDocumentoCollegato = mMovimentoMagazzinoAvanzamentoOrdineProduzione.IdDocumento;
                            newRowDetaglioEvasione.IdRigaDocumentoCollegato = riga.IdRiga;
                            newRowDetaglioEvasione.NrDettaglioDocumentoCollegato = rowDettagliMovimentazione.NrDettaglio;
                            newRowDetaglioEvasione.NrDettaglioMovimentazioneDocumentoCollegato = rowDettagliMovimentazione.NrDettaglioMovimentazione;
                            newRowDetaglioEvasione.NrDettaglioEvasioneDocumentoCollegato = rigaDettaglioEvasiono.NrDettaglioEvasione;

                            // Scrap fulfilment copies are built from the source fulfilment
                            // quantities before this row's own allocation below.
                            if (sfrido)
                            {
                                Common.RigaDettaglioEvasioneCommon rigaEvasioneMagazzinoSfrido = PrepareRigaDettaglioEvasioneSfridoMovimentoAvanzamento(newRowDetaglioEvasione, rigaDettaglioEvasiono.QtaDettaglio, rigaDettaglioEvasiono.QtaDettaglioBase, riga.PercentualeSfrido);
                                righeEvasioneMagazzinoSfrido.Add(rigaEvasioneMagazzinoSfrido);
                            }

                            //se il documento di produzione evaso e gestito con matricole imposto la qta uguale a quella evasa sul documento di produzione
                            if (newRowDetaglioDoc.IsDettaglioFittizio)
                            {
                                // Each row gets its open quantity, but the remainder when that is
                                // smaller, and the last row always gets the whole remainder.
                                // Example: remainder 10 with open rows of 6 and then 6 (8 minus 2
                                // evaded) gives 6 to the first and 4 to the second, and a next row
                                // would be skipped by the break.
                                if (qtaResiduaLoop < qtaEvaso - rigaDettaglioEvasiono.QtaEvasa || cont == count)
                                {
                                    newRowDetaglioEvasione.QtaDettaglio = qtaResiduaLoop;
                                    newRowDetaglioEvasione.QtaDettaglioBase = qtaResiduaBaseLoop;
                                }
                                else
                                {
                                    newRowDetaglioEvasione.QtaDettaglio = qtaEvaso - rigaDettaglioEvasiono.QtaEvasa;
                                    newRowDetaglioEvasione.QtaDettaglioBase = qtaEvaso - rigaDettaglioEvasiono.QtaEvasa;
                                }
                                qtaResiduaLoop = qtaResiduaLoop - newRowDetaglioEvasione.QtaDettaglio;
                                qtaResiduaBaseLoop = qtaResiduaBaseLoop - newRowDetaglioEvasione.QtaDettaglioBase;
                            }
                            else
                            {
                                // For real details, a picking fulfils each open row with the full
                                // detail quantity. A deposit allocates like the fictitious case,
                                // but against the detail's own remaining quantity instead of the
                                // row's.
                                if (mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoAvanzamento == TipoAvanzamento.Prelievo)
                                {
                                    newRowDetaglioEvasione.QtaDettaglio = newRowDetaglioDoc.QtaDettaglio;
                                    newRowDetaglioEvasione.QtaDettaglioBase = newRowDetaglioDoc.QtaDettaglioBase;
                                }
                                else
                                {
                                    //Controllo che la quantità da evadere non superi quella evasa sul documento
                                    if (qtaDettaglioLoop < qtaEvaso - rigaDettaglioEvasiono.QtaEvasa || cont == count)
                                    {
                                        newRowDetaglioEvasione.QtaDettaglio = qtaDettaglioLoop;
                                        newRowDetaglioEvasione.QtaDettaglioBase = qtaDettaglioLoop;
                                    }
                                    else
                                    {
                                        newRowDetaglioEvasione.QtaDettaglio = qtaEvaso - rigaDettaglioEvasiono.QtaEvasa;
                                        newRowDetaglioEvasione.QtaDettaglioBase = qtaEvaso - rigaDettaglioEvasiono.QtaEvasa;
                                    }
                                }
                                // The remaining detail quantities go down by what was just
                                // allocated, which triggers the break check on the next fulfilment
                                // row.
                                qtaDettaglioLoop = qtaDettaglioLoop - newRowDetaglioEvasione.QtaDettaglio;
                                qtaDettaglioBaseLoop = qtaDettaglioBaseLoop - newRowDetaglioEvasione.QtaDettaglioBase;
                            }

                            mMovimentoMagazzinoEntity.DettaglioEvasione.Add(newRowDetaglioEvasione);
                            i++;
                        }
                    }

                    // Marks every detail and fulfilment row in the target as Added, including
                    // those from earlier rows.
                    mMovimentoMagazzinoEntity.DettagliMovimentazione.ForEach((a) => a.State = EntityState.Added);
                    mMovimentoMagazzinoEntity.DettaglioEvasione.ForEach((a) => a.State = EntityState.Added);

                    // The extra increment reserves the id that the scrap copies already carry (the
                    // component's id plus one), so the next component does not reuse it.
                    if(sfrido == true)
                    {
                        idRigaProdotto = idRigaProdotto + 1;
                        AggiungiRigaSfrido(rigaDocumentoSfrido, righeDettaglioMagazzinoSfrido, righeEvasioneMagazzinoSfrido);
                    }

                    // The parent is remembered only after its own iteration, so it is available to
                    // every later component of a deposit.
                    if (mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoAvanzamento == TipoAvanzamento.Versamento && riga.TipoFiglio == TipoRigaLegameDistintaBase.Padre)
                        rigaPadre = riga;
                    idRigaProdotto = idRigaProdotto + 1;
                }
            }
            // After all rows, a deposit prices the row with IdRiga 1, the first row created, as
            // the finished product. It uses the parent row's valuation type and the component
            // total, and First throws if no such row exists.
            if (mMovimentoMagazzinoAvanzamentoOrdineProduzione.TipoAvanzamento == TipoAvanzamento.Versamento)
            {
                RigaDocumento newRowDocVersato;
                newRowDocVersato = mMovimentoMagazzinoEntity.GetRigheDocumento<RigaDocumento>().Where(a => a.IdRiga == 1).First();

                if (newRowDocVersato != null)
                {
                    newRowDocVersato.ValoreUnitario = GetValoreProdottoFinito(rigaPadre, totale);
                    mMovimentoMagazzinoEntity.CalcolaTotaliRiga(newRowDocVersato);

                    // When analytic movements are requested but not detailed, the finished product
                    // carries the whole analytic value: the accumulated component share plus
                    // generic costs per unit. Example: totaleAnalitico 6 with generic costs 4
                    // gives 10.
                    if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse) && mMovimentoMagazzinoAvanzamentoOrdineProduzione.GeneraAnaliticaComPrelVers && !mMovimentoMagazzinoAvanzamentoOrdineProduzione.MovimentoAnaliticoDettagliato)
                    {
                        importoCosto = GetValoreCosti(rigaPadre);
                        newRowDocVersato.ValoreUnitarioAnalitico = totaleAnalitico + importoCosto;
                    }
                }
                
            }

            // Document totals are recalculated after the finished product's value has been set.
            mMovimentoMagazzinoEntity.CalcolaTotali();
        }

        /// <summary>
        /// Clones the component row with EntityMapper.Copy and turns the copy into a scrap row: the
        /// next IdRiga, quantities equal to the scrap percentage of the source row, and causale and
        /// deposit from the progress scrap settings. Example: source quantity 200 at
        /// PercentualeSfrido 5 gives 200 × 5 / 100 = 10. The input row itself is not changed.
        /// </summary>
        protected virtual RigaDocumento PrepareRigaSfridoMovimentoAvanzamento(RigaDocumento rigaMovimento, RigaDocumentoAvanzamento rigaAvanzamentoOrdine)
        {
            RigaDocumento rigaMovimentoDaCopiare = new RigaDocumento();
            //Copy fields from RigaDocumento to RigaDocumento
            EntityMapper.Copy(rigaMovimento, rigaMovimentoDaCopiare);
            rigaMovimentoDaCopiare.IdRiga = rigaMovimento.IdRiga + 1;
            rigaMovimentoDaCopiare.Quantita = rigaAvanzamentoOrdine.Quantita * rigaAvanzamentoOrdine.PercentualeSfrido / 100;
            rigaMovimentoDaCopiare.QuantitaBase = rigaAvanzamentoOrdine.QuantitaBase * rigaAvanzamentoOrdine.PercentualeSfrido / 100;
            rigaMovimentoDaCopiare.Causale1 = mMovimentoMagazzinoAvanzamentoOrdineProduzione.CausaleSfrido;
            rigaMovimentoDaCopiare.Causale1_FlagQtaDisponibile = mMovimentoMagazzinoAvanzamentoOrdineProduzione.CausaleSfrido_FlagQtaDisponibile;
            rigaMovimentoDaCopiare.Causale1_MovimentoDaDepositoADeposito = mMovimentoMagazzinoAvanzamentoOrdineProduzione.CausaleSfrido_MovDaDepADep;
            rigaMovimentoDaCopiare.Deposito1 = mMovimentoMagazzinoAvanzamentoOrdineProduzione.DepositoSfrido;
            rigaMovimentoDaCopiare.Deposito1_GestisceUbicazioni = mMovimentoMagazzinoAvanzamentoOrdineProduzione.DepositoSfrido_GestisceUbicazioni;
            rigaMovimentoDaCopiare.Deposito1_NumeroCoordinate = mMovimentoMagazzinoAvanzamentoOrdineProduzione.DepositoSfrido_NumeroCoordinate;
            rigaMovimentoDaCopiare.Deposito1_UbicazioniFacoltative = mMovimentoMagazzinoAvanzamentoOrdineProduzione.DepositoSfrido_UbicazioniFacoltative;
            return rigaMovimentoDaCopiare;
        }

        /// <summary>
        /// Same pattern for a movement detail: a copy whose IdRiga is one higher, matching the
        /// scrap row, with both quantities scaled by the percentage. Example: a detail quantity of
        /// 40 at 2.5 percent gives 1.
        /// </summary>
        protected virtual RigaDettaglioMovimentazioneBase PrepareRigaDettaglioMovimentazioneSfridoMovimentoAvanzamento(RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione, decimal qtaDettaglio, decimal qtaDettaglioBase, decimal percentualeSfrido)
        {
            RigaDettaglioMovimentazioneBase rigaDettagliMagazzinoDaCopiare = new RigaDettaglioMovimentazioneBase();
            //Copy fields from RigaDettaglioMovimentazioneBase to RigaDettaglioMovimentazioneBase
            EntityMapper.Copy(rigaDettaglioMovimentazione, rigaDettagliMagazzinoDaCopiare);
            rigaDettagliMagazzinoDaCopiare.IdRiga = rigaDettaglioMovimentazione.IdRiga + 1;
            rigaDettagliMagazzinoDaCopiare.QtaDettaglio = qtaDettaglio * percentualeSfrido / 100;
            rigaDettagliMagazzinoDaCopiare.QtaDettaglioBase = qtaDettaglioBase * percentualeSfrido / 100;
            return rigaDettagliMagazzinoDaCopiare;
        }

        /// <summary>
        /// Same pattern for a fulfilment row: a copy re-keyed to the scrap row's IdRiga, with
        /// quantities taken from the source fulfilment quantities passed in and scaled by the
        /// percentage.
        /// </summary>
        protected virtual Common.RigaDettaglioEvasioneCommon PrepareRigaDettaglioEvasioneSfridoMovimentoAvanzamento(Common.RigaDettaglioEvasioneCommon rigaEvasioneMagazzino, decimal qtaDettaglio, decimal qtaDettaglioBase, decimal percentualeSfrido)
        {
            Common.RigaDettaglioEvasioneCommon rigaEvasioneMagazzinoDaCopiare = new Common.RigaDettaglioEvasioneCommon();
            //Copy fields from Common.RigaDettaglioEvasioneCommon to Common.RigaDettaglioEvasioneCommon
            EntityMapper.Copy(rigaEvasioneMagazzino, rigaEvasioneMagazzinoDaCopiare);
            rigaEvasioneMagazzinoDaCopiare.IdRiga = rigaEvasioneMagazzino.IdRiga + 1;
            rigaEvasioneMagazzinoDaCopiare.QtaDettaglio = qtaDettaglio * percentualeSfrido / 100;
            rigaEvasioneMagazzinoDaCopiare.QtaDettaglioBase = qtaDettaglioBase * percentualeSfrido / 100;
            return rigaEvasioneMagazzinoDaCopiare;
        }

        /// <summary>
        /// Reads the movement detail that an inspection report row points to, passing the four link
        /// keys as SQL parameters. The caller re-keys the returned object and adds it to the new
        /// movement.
        /// </summary>
        private Common.RigaDettaglioMovimentazioneBase GetDettaglioMovimentoCaricoDepQualita(Qualita.RigaRapportoCollaudo rigaRapporto)
        {
            DataDB DB = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("IdMovMag", DataType.Int, rigaRapporto.IdDocLink));
            param.Add(new DataParameter("IdRiga", DataType.Int, rigaRapporto.IdRigaLink));
            param.Add(new DataParameter("NrDettaglio", DataType.Int, rigaRapporto.NrDettaglioLink));
            param.Add(new DataParameter("NrDettaglioMov", DataType.Int, rigaRapporto.NrDettaglioMovLink));

            string strSelect = "SELECT * FROM MAGMovDettaglioMovimentazione WHERE IdDoc = @IdMovMag AND IdRiga = @IdRiga AND NrDettaglio = @NrDettaglio AND NrDettaglioMov = @NrDettaglioMov";

            return DB.ExecuteRead<Common.RigaDettaglioMovimentazioneBase>(strSelect, param);
        }

        /// <summary>
        /// Reads the movement row linked by the report header, joined to its detail row with
        /// NrDettaglio 1, so that the first causale and deposit come back under the aliases
        /// CodCausale1 and CodDep1. The caller uses it for the unit of measure, conversion factors
        /// and unit value.
        /// </summary>
        private RigaDocumento GetRigaMovimentoCaricoDepQualita()
        {
            DataDB DB = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("IdMovMag", DataType.Int, mRapportoCollaudoEntity.IdDocLink));
            param.Add(new DataParameter("IdRiga", DataType.Int, mRapportoCollaudoEntity.IdRigaLink));

            string strSelect = @"SELECT R.*, DR.CodCausale AS CodCausale1, DR.CodDep AS CodDep1
                           FROM MAGMovRighe R 
                           INNER JOIN MAGMovDettaglioRighe DR
                             ON R.IdMovMag = DR.IdMovMag AND R.IdRiga = DR.IdRiga AND DR.NrDettaglio = 1
                           WHERE R.IdMovMag = @IdMovMag AND R.IdRiga = @IdRiga";

            return DB.ExecuteRead<RigaDocumento>(strSelect, param);
        }

        /// <summary>
        /// Adds the scrap row and its detail and fulfilment copies to the target. It runs after the
        /// component's own details have been added, so the scrap entries follow them in each
        /// collection.
        /// </summary>
        private void AggiungiRigaSfrido(RigaDocumento rigaMovimentoSfrido, List<RigaDettaglioMovimentazioneBase> righeDettaglioMagazzinoSfrido, List<Common.RigaDettaglioEvasioneCommon> righeEvasioneMagazzinoSfrido)
        {
            mMovimentoMagazzinoEntity.GetRigheDocumento<RigaDocumento>().Add(rigaMovimentoSfrido);
            mMovimentoMagazzinoEntity.DettagliMovimentazione.AddRange(righeDettaglioMagazzinoSfrido);
            mMovimentoMagazzinoEntity.DettaglioEvasione.AddRange(righeEvasioneMagazzinoSfrido);
        }

        /// <summary>
        /// Picks the finished product's unit value from the parent row's TipoValorizzazione: zero,
        /// a stock cost from the article data layer, the component total, or the component total
        /// plus phase costs, generic costs or both. Values not listed leave 0. Example: component
        /// total 6, phase cost 8 and generic costs 4 give 18 under
        /// TotaleComponentiFasiCostiGenerici.
        /// </summary>
        private decimal GetValoreProdottoFinito(RigaDocumentoAvanzamento rigaProdottoFinito, decimal totaleComponenti)
        {
            var articoloMagazzinoDataLayer = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
            Common.ParametriAziendaMagazzino parametriAziendaMagazzino = new Common.ParametriAziendaMagazzino();
            decimal valoreProdottoFinito = 0;
            decimal importoCosti = 0;
            decimal importoFasi = 0;
            switch (rigaProdottoFinito.TipoValorizzazione)
            {
                case TipoValorizzazioneProdottoFinitoSemilavorati.Nessuno:
                    valoreProdottoFinito = 0;
                    break;
                case TipoValorizzazioneProdottoFinitoSemilavorati.CostoStandard:
                    // The stock-cost cases query ArticoloMagazzinoDataLayer. The average and last
                    // cost also take the MagazzinoDefault of the parameters object created above
                    // and the progress registration date.
                    valoreProdottoFinito = articoloMagazzinoDataLayer.CostoStandard(rigaProdottoFinito.Articolo);
                    break;
                case TipoValorizzazioneProdottoFinitoSemilavorati.CostoMedio:
                    valoreProdottoFinito = articoloMagazzinoDataLayer.CostoMedio(rigaProdottoFinito.Articolo, parametriAziendaMagazzino.MagazzinoDefault, mMovimentoMagazzinoAvanzamentoOrdineProduzione.DataRegistrazione);
                    break;
                case TipoValorizzazioneProdottoFinitoSemilavorati.CostoAcquisto:
                    valoreProdottoFinito = articoloMagazzinoDataLayer.CostoAcquisto(rigaProdottoFinito.Articolo);
                    break;
                case TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCosto:
                    valoreProdottoFinito = articoloMagazzinoDataLayer.UltimoCosto(rigaProdottoFinito.Articolo, parametriAziendaMagazzino.MagazzinoDefault, mMovimentoMagazzinoAvanzamentoOrdineProduzione.DataRegistrazione);
                    break;
                case TipoValorizzazioneProdottoFinitoSemilavorati.TotaleComponenti:
                    valoreProdottoFinito = totaleComponenti;
                    break;
                case TipoValorizzazioneProdottoFinitoSemilavorati.TotaleComponentiCostiGenerici:
                    importoCosti = GetValoreCosti(rigaProdottoFinito);
                    valoreProdottoFinito = totaleComponenti + importoCosti;
                    break;
                case TipoValorizzazioneProdottoFinitoSemilavorati.TotaleComponentiFasi:
                case TipoValorizzazioneProdottoFinitoSemilavorati.TotaleComponentiFasiEsterne:
                case TipoValorizzazioneProdottoFinitoSemilavorati.TotaleComponentiFasiInterne:
                    importoFasi = GetValoreFasi(rigaProdottoFinito);
                    valoreProdottoFinito = totaleComponenti + importoFasi;
                    break;
                case TipoValorizzazioneProdottoFinitoSemilavorati.TotaleComponentiFasiCostiGenerici:
                case TipoValorizzazioneProdottoFinitoSemilavorati.TotaleComponentiFasiEsterneCostiGenerici:
                case TipoValorizzazioneProdottoFinitoSemilavorati.TotaleComponentiFasiInterneCostiGenerici:
                    importoFasi = GetValoreFasi(rigaProdottoFinito);
                    importoCosti = GetValoreCosti(rigaProdottoFinito);
                    valoreProdottoFinito = totaleComponenti + importoFasi + importoCosti;
                    break;
            }
            
            return valoreProdottoFinito;
        }

        /// <summary>
        /// Sums per-unit phase costs of the production document in one aggregate query, grouped by
        /// TipoRiga into the internal, setup and external columns. Planned costs are CostoLav plus
        /// CostoMan divided by the quantity to produce. Actual costs are divided by QtaLavorata, or
        /// taken whole when it is 0 or null. Example: planned 300 plus 100 with 50 to produce gives
        /// 8.
        /// </summary>
        private decimal GetValoreFasi(RigaDocumentoAvanzamento rigaProdottoFinito)
        {
            StringBuilder commandText = new StringBuilder();
            DataDB DB = DataDBFactory.DBCreate();
            DataTable tempTable = new DataTable();
            DataParameters param = new DataParameters();
            decimal importoFasi = 0;
            param.Add(new DataParameter("@IdDoc", DataType.Int, rigaProdottoFinito.IdDocumento));

            commandText.Clear();
            commandText.Append("SELECT ");
            commandText.Append("CostoFasiInternePrev = SUM(CASE WHEN TipoRiga = 2 THEN ((F.CostoLavPrev + F.CostoManPrev) / T.Qtadaprodurre) ");
            commandText.Append("\t\t\t\t                ELSE CAST(0 AS DECIMAL(19,8)) END), ");
            commandText.Append("CostoFasiInterneCons =  SUM(CASE WHEN TipoRiga = 2 THEN ");
            commandText.Append("                                CASE WHEN ISNULL(F.QtaLavorata, 0) <> 0 THEN((F.CostoLavCons + F.CostoManCons) / F.QtaLavorata) ELSE(F.CostoLavCons + F.CostoManCons) END ");
            commandText.Append("                            ELSE CAST(0 AS DECIMAL(19, 8)) END), ");
            commandText.Append("CostoFasiAttrezzaggioPrev = SUM(CASE WHEN TipoRiga = 3 THEN ((F.CostoLavPrev + F.CostoManPrev) / T.Qtadaprodurre) ");
            commandText.Append("\t\t\t\t                     ELSE CAST(0 AS DECIMAL(19,8)) END), ");
            commandText.Append("CostoFasiAttrezzaggioCons = SUM(CASE WHEN TipoRiga = 3 THEN ");
            commandText.Append("                                    CASE WHEN ISNULL(F.QtaLavorata, 0) <> 0 THEN((F.CostoLavCons + F.CostoManCons) / F.QtaLavorata) ELSE(F.CostoLavCons + F.CostoManCons) END ");
            commandText.Append("                                ELSE CAST(0 AS DECIMAL(19, 8)) END),");
            // The external column weights each unit cost by QtaDaLavorare over the quantity to
            // produce. For example, unit cost 5 for 100 to work and 50 to produce gives 10.
            commandText.Append("CostoFasiEsterne = SUM(CASE WHEN TipoRiga = 1 THEN CostoUnit * (F.QtaDaLavorare / T.Qtadaprodurre) ");
            commandText.Append("\t\t\t\t            ELSE CAST(0 AS DECIMAL(19,8)) END) ");
            commandText.Append("FROM PRDDocTeste T INNER JOIN PRDDocFasi F ");
            commandText.Append("\tON T.IdDoc = F.IdDoc ");
            commandText.Append("WHERE F.IdDoc = @IdDoc ");

            DB.ExecuteRead(tempTable, commandText.ToString(), param);
            if (tempTable.Rows.Count > 0)
            {
                // The full phase types add internal and setup costs, actual or planned according
                // to ValorizzaConsuntivoFasi, plus the external cost. The Interne types add only
                // internal and setup costs, and the Esterne types add only the external cost. The
                // three blocks are independent ifs, and each valuation type matches exactly one of
                // them.
                if(rigaProdottoFinito.TipoValorizzazione == TipoValorizzazioneProdottoFinitoSemilavorati.TotaleComponentiFasi || rigaProdottoFinito.TipoValorizzazione == TipoValorizzazioneProdottoFinitoSemilavorati.TotaleComponentiFasiCostiGenerici)
                {
                    if (mMovimentoMagazzinoAvanzamentoOrdineProduzione.ValorizzaConsuntivoFasi)
                    {
                        importoFasi = importoFasi + DataTableHelper.GetField<decimal>(tempTable.Rows[0], "CostoFasiInterneCons");
                        importoFasi = importoFasi + DataTableHelper.GetField<decimal>(tempTable.Rows[0], "CostoFasiAttrezzaggioCons");
                    }
                    else
                    {
                        importoFasi = importoFasi + DataTableHelper.GetField<decimal>(tempTable.Rows[0], "CostoFasiInternePrev");
                        importoFasi = importoFasi + DataTableHelper.GetField<decimal>(tempTable.Rows[0], "CostoFasiAttrezzaggioPrev");
                    }
                    importoFasi = importoFasi + DataTableHelper.GetField<decimal>(tempTable.Rows[0], "CostoFasiEsterne");
                }

                if (rigaProdottoFinito.TipoValorizzazione == TipoValorizzazioneProdottoFinitoSemilavorati.TotaleComponentiFasiInterne || rigaProdottoFinito.TipoValorizzazione == TipoValorizzazioneProdottoFinitoSemilavorati.TotaleComponentiFasiInterneCostiGenerici)
                {
                    if (mMovimentoMagazzinoAvanzamentoOrdineProduzione.ValorizzaConsuntivoFasi)
                    {
                        importoFasi = importoFasi + DataTableHelper.GetField<decimal>(tempTable.Rows[0], "CostoFasiInterneCons");
                        importoFasi = importoFasi + DataTableHelper.GetField<decimal>(tempTable.Rows[0], "CostoFasiAttrezzaggioCons");
                    }
                    else
                    {
                        importoFasi = importoFasi + DataTableHelper.GetField<decimal>(tempTable.Rows[0], "CostoFasiInternePrev");
                        importoFasi = importoFasi + DataTableHelper.GetField<decimal>(tempTable.Rows[0], "CostoFasiAttrezzaggioPrev");
                    }
                }

                if (rigaProdottoFinito.TipoValorizzazione == TipoValorizzazioneProdottoFinitoSemilavorati.TotaleComponentiFasiEsterne || rigaProdottoFinito.TipoValorizzazione == TipoValorizzazioneProdottoFinitoSemilavorati.TotaleComponentiFasiEsterneCostiGenerici)
                {
                    importoFasi = importoFasi + DataTableHelper.GetField<decimal>(tempTable.Rows[0], "CostoFasiEsterne");
                }

            }
            return importoFasi;
        }

        /// <summary>
        /// Generic costs per unit: the query sums, over the production rows with TipoRiga 5, each
        /// row's Totale divided by the quantity to produce. Example: totals 100 and 50 with 25 to
        /// produce give 4 + 2 = 6.
        /// </summary>
        private decimal GetValoreCosti(RigaDocumentoAvanzamento rigaProdottoFinito)
        {
            DataDB DB = DataDBFactory.DBCreate();
            DataTable tempTable = new DataTable();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@IdDoc", DataType.Int, rigaProdottoFinito.IdDocumento));

            string sqlCommand = @"SELECT Costo = SUM(Totale / T.Qtadaprodurre)
                           FROM PRDDocTeste T
                           INNER JOIN PRDDocRighe R
                              ON T.IdDoc = R.IdDoc
                           WHERE R.IdDoc = @IdDoc AND R.TipoRiga = 5";

            DB.ExecuteRead(tempTable, sqlCommand, param);
            if (tempTable.Rows.Count > 0)
                return DataTableHelper.GetField<decimal>(tempTable.Rows[0], "Costo");
            else
                return 0;
        }

        /// <summary>
        /// Only with AnaliticaCommesse licensed does this take the source document's commessa
        /// movement, cast it to MovimentoAnaliticoCom and hand it to the target. Without the
        /// license the target gets no analytic movement from this path.
        /// </summary>
        private void SetMovimentoAnaliticoCom()
        {
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.AnaliticaCommesse))
            {
                MovimentoAnaliticoCom MAC = (MovimentoAnaliticoCom)mDocumentoOperativoEntity.GetMovimentoAnaliticoCom();
                mMovimentoMagazzinoEntity.SetMovimentoAnaliticoCom(MAC);
            }
        }

        /// <summary>
        /// Modifica della testata in base ai dati ricevuti dai parametri
        /// </summary>
        protected virtual void PrepareTestaMovimentoVersamentoLavorato()
        {
            // The causale is resolved at the deposit's registration date and applied after its
            // code is written. The link type is fixed to VersamentoLavorato with the source
            // document id.
            CausaleMagazzinoResult causale = AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, mMovimentoMagazzinoVersamentoLavorato.Causale, mMovimentoMagazzinoVersamentoLavorato.DataRegistrazione, false);
            mMovimentoMagazzinoEntity.CausaleMagazzino = mMovimentoMagazzinoVersamentoLavorato.Causale;
            mMovimentoMagazzinoEntity.SetCausaleMagazzinoTesta(causale, false);
            mMovimentoMagazzinoEntity.Deposito = mMovimentoMagazzinoVersamentoLavorato.Deposito;
            mMovimentoMagazzinoEntity.TipoDocumentoCollegato = TipologiaDocumento.VersamentoLavorato;
            mMovimentoMagazzinoEntity.IdDocumentoCollegato = mMovimentoMagazzinoVersamentoLavorato.IdDocumento;
            // DataDocumento is set only when the entity's TipologiaControparte, read after the
            // causale is applied, is not Nessuna. Otherwise the target keeps its existing document
            // date.
            if (mMovimentoMagazzinoEntity.TipologiaControparte != TipoAnagraficaOperativa.Nessuna)
            {
                mMovimentoMagazzinoEntity.DataDocumento = mMovimentoMagazzinoVersamentoLavorato.DataRegistrazione;
            }
            mMovimentoMagazzinoEntity.DataRegistrazione = mMovimentoMagazzinoVersamentoLavorato.DataRegistrazione;
            mMovimentoMagazzinoEntity.SetCambioDocumento(AlbeTorCommon.GetCambio(AlbeTor));

            // Builds a comment of at most 50 characters. The long prefix has 42 characters, so it
            // fits numbers up to 8 characters. Longer numbers switch to the 26-character short
            // prefix; a 10-character number gives 36. Numbers over 24 characters are cut to a
            // total of 50.
            string commento = "Versamento Lavorato da Ordine Cliente Nr. ";
            if (commento.Length + mMovimentoMagazzinoVersamentoLavorato.NumeroDocumento.Length > 50)
            {
                commento = "Vers.Lav. da Ord.Cli. Nr. ";
                
                if(commento.Length + mMovimentoMagazzinoVersamentoLavorato.NumeroDocumento.Length > 50)
                {
                    mMovimentoMagazzinoEntity.Commento = (commento + mMovimentoMagazzinoVersamentoLavorato.NumeroDocumento).Substring(0, 50);
                }
                else 
                { 
                    mMovimentoMagazzinoEntity.Commento = commento + mMovimentoMagazzinoVersamentoLavorato.NumeroDocumento;
                }
            }
            else 
            { 
                mMovimentoMagazzinoEntity.Commento = commento + mMovimentoMagazzinoVersamentoLavorato.NumeroDocumento;
            }
        }

        /// <summary>
        /// Modifica delle righe in base ai parametri ricevuti
        /// </summary>
        protected virtual void PrepareRigheMovimentoVersamentoLavorato()
        {
            ParametriAziendaProduzione parametriAziendaProduzioneRow = AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);
            RigaDocumento newRowDoc;
            Int32 idRigaProdotto = 1;
            // The parent is the Articolo row with RigaCollegata 0 and is assigned only at the end
            // of its iteration. Components and non-article rows divide by rigaPadre.Quantita, so
            // the parent must come first in Righe.
            RigaDocumentoVersamentoLavorato rigaPadre = null;
            decimal totale = 0;
            decimal totaleAnalitico = 0;
            foreach (RigaDocumentoVersamentoLavorato riga in mMovimentoMagazzinoVersamentoLavorato.Righe)
            {
                // Only Articolo and Nota rows produce movement rows and consume a row id. Rows of
                // any other type only add their per-parent-unit value to totaleAnalitico in the
                // else branch.
                if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.Nota)
                {
                    newRowDoc = (RigaDocumento)mMovimentoMagazzinoEntity.GetRigheDocumento<RigaDocumento>().CreateRow();
                    mMovimentoMagazzinoEntity.GetRigheDocumento<RigaDocumento>().Add(newRowDoc);

                    newRowDoc.IdDocumento = mMovimentoMagazzinoEntity.IdDocumento;
                    newRowDoc.IdRiga = idRigaProdotto;
                    newRowDoc.Articolo = riga.Articolo;

                    RigaMovimentoResult ctnRigaMovimento;
                    ctnRigaMovimento = AlbeTorCommon.GetRigaMovimentoResult(AlbeTor, riga, mMovimentoMagazzinoEntity, false);
                    mMovimentoMagazzinoEntity.SetRigaDocumento(newRowDoc, ctnRigaMovimento);

                    newRowDoc.Descrizione = riga.Descrizione;
                    newRowDoc.RigaImportata = true;
                    newRowDoc.Causale1 = riga.Causale1;
                    newRowDoc.Causale1_FlagQtaDisponibile = riga.Causale1_FlagQtaDisponibile;
                    newRowDoc.Causale1_MovimentoDaDepositoADeposito = riga.Causale1_MovimentoDaDepositoADeposito;
                    newRowDoc.GestitoLotti = riga.GestitoLotti;
                    newRowDoc.LottiAutomatici = riga.LottiAutomatici;
                    newRowDoc.GeneraCodiceLottoPreSalvataggio = riga.GeneraCodiceLottoPreSalvataggio;
                    newRowDoc.LottiCaricoAutomatico = riga.LottiCaricoAutomatico;
                    newRowDoc.LottiScaricoAutomatico = riga.LottiScaricoAutomatico;
                    newRowDoc.ClasseNumerazioneLotti = riga.ClasseNumerazioneLotti;
                    newRowDoc.GestitoMatricole = riga.GestitoMatricole;
                    newRowDoc.MatricoleAutomatiche = riga.MatricoleAutomatiche;
                    newRowDoc.GeneraCodiceMatricolaPreSalvataggio = riga.GeneraCodiceMatricolaPreSalvataggio;
                    newRowDoc.MatricoleCaricoAutomatico = riga.MatricoleCaricoAutomatico;
                    newRowDoc.MatricoleScaricoAutomatico = riga.MatricoleScaricoAutomatico;
                    newRowDoc.ClasseNumerazioneMatricole = riga.ClasseNumerazioneMatricole;
                    newRowDoc.Deposito1 = riga.Deposito1;
                    newRowDoc.Deposito1_GestisceUbicazioni = riga.Deposito1_GestisceUbicazioni;
                    newRowDoc.Deposito1_NumeroCoordinate = riga.Deposito1_NumeroCoordinate;
                    newRowDoc.Deposito1_UbicazioniFacoltative = riga.Deposito1_UbicazioniFacoltative;
                    // Article rows linked to a parent add their unit value scaled by quantity per
                    // parent unit; for example, 3 × (20 / 10) = 6.
                    if (riga.TipoRiga == TipoRigaDocumento.Articolo && riga.RigaCollegata != 0)
                    {
                        totale = totale + (riga.ValoreUnitario * (riga.Quantita / rigaPadre.Quantita));
                    }
                    newRowDoc.UnitaMisura = riga.UnitaMisura;
                    newRowDoc.GestitoVarianti = riga.GestitoVarianti;
                    newRowDoc.NumeroVarianti = riga.NumeroVarianti;
                    newRowDoc.IdRigaDocumentoCollegato = riga.IdRiga;
                    newRowDoc.FattoreConversione = riga.FattoreConversione;
                    newRowDoc.FattoreConversioneVariabile = riga.FattoreConversioneVariabile;

                    // Unlike the production path, no unit value is written here, so
                    // CalcolaTotaliRiga works with whatever value SetRigaDocumento put on the row.
                    newRowDoc.Quantita = riga.Quantita;
                    newRowDoc.QuantitaBase = riga.QuantitaBase;
                    newRowDoc.QuantitaNonFatturata = riga.QuantitaNonFatturata;
                    newRowDoc.QuantitaNonFatturataBase = riga.QuantitaNonFatturata;
                    newRowDoc.QuantitaNetta = riga.Quantita - riga.QuantitaNonFatturata;

                    mMovimentoMagazzinoEntity.CalcolaTotaliRiga(newRowDoc);

                    RigaDettaglioMovimentazioneBase newRowDetaglioDoc = null;
                    // Details match the source row on four keys: internal id, document type,
                    // document id and row id. That keeps rows drawn from different source
                    // documents apart even when their row ids coincide.
                    foreach (var rowDettagliMovimentazione in mMovimentoMagazzinoVersamentoLavorato.DettagliMovimentazione.Where((a) => a.IdInterno == riga.IdInterno && a.TipoDocumento == riga.TipoDocumento && a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga))
                    {
                        newRowDetaglioDoc = new RigaDettaglioMovimentazioneBase();
                        newRowDetaglioDoc.IdDocumento = mMovimentoMagazzinoEntity.IdDocumento;
                        newRowDetaglioDoc.IdRiga = newRowDoc.IdRiga;
                        newRowDetaglioDoc.NrDettaglio = rowDettagliMovimentazione.NrDettaglio;
                        newRowDetaglioDoc.NrDettaglioMovimentazione = rowDettagliMovimentazione.NrDettaglioMovimentazione;
                        newRowDetaglioDoc.NrDettaglioMovimentazioneLink = rowDettagliMovimentazione.NrDettaglioMovimentazioneLink;
                        newRowDetaglioDoc.NrRigaDettaglioFiltrato = rowDettagliMovimentazione.NrRigaDettaglioFiltrato;
                        newRowDetaglioDoc.Articolo = rowDettagliMovimentazione.Articolo;
                        newRowDetaglioDoc.IdLotto = rowDettagliMovimentazione.IdLotto;
                        newRowDetaglioDoc.Lotto = rowDettagliMovimentazione.Lotto;
                        newRowDetaglioDoc.IdMatricola = rowDettagliMovimentazione.IdMatricola;
                        newRowDetaglioDoc.Matricola = rowDettagliMovimentazione.Matricola;
                        newRowDetaglioDoc.IdCoordinataX = rowDettagliMovimentazione.IdCoordinataX;
                        newRowDetaglioDoc.IdCoordinataY = rowDettagliMovimentazione.IdCoordinataY;
                        newRowDetaglioDoc.IdCoordinataZ = rowDettagliMovimentazione.IdCoordinataZ;
                        newRowDetaglioDoc.IdCoordinataW = rowDettagliMovimentazione.IdCoordinataW;
                        newRowDetaglioDoc.IdVariante1 = rowDettagliMovimentazione.IdVariante1;
                        newRowDetaglioDoc.IdVariante2 = rowDettagliMovimentazione.IdVariante2;
                        newRowDetaglioDoc.IdVariante3 = rowDettagliMovimentazione.IdVariante3;
                        newRowDetaglioDoc.IdVariante4 = rowDettagliMovimentazione.IdVariante4;
                        newRowDetaglioDoc.IdVariante5 = rowDettagliMovimentazione.IdVariante5;
                        newRowDetaglioDoc.Attributo = rowDettagliMovimentazione.Attributo;
                        newRowDetaglioDoc.Commessa = rowDettagliMovimentazione.Commessa;
                        newRowDetaglioDoc.SottoCommessa = rowDettagliMovimentazione.SottoCommessa;
                        newRowDetaglioDoc.DescrizioneLottoMatricola = rowDettagliMovimentazione.DescrizioneLottoMatricola;
                        newRowDetaglioDoc.DataProduzione = rowDettagliMovimentazione.DataProduzione;
                        newRowDetaglioDoc.DataScadenza = rowDettagliMovimentazione.DataScadenza;
                        newRowDetaglioDoc.DataCarico = rowDettagliMovimentazione.DataCarico;
                        newRowDetaglioDoc.IdFornitoreLottoMatricola = rowDettagliMovimentazione.IdFornitoreLottoMatricola;
                        newRowDetaglioDoc.Riferimento = rowDettagliMovimentazione.Riferimento;
                        newRowDetaglioDoc.StatoQualita = rowDettagliMovimentazione.StatoQualita;

                        // Detail number 1 takes the first causale's availability flag, and any
                        // other number takes the second's.
                        if (rowDettagliMovimentazione.NrDettaglio == 1)
                            newRowDetaglioDoc.FlagQtaDisponibile = riga.Causale1_FlagQtaDisponibile;
                        else
                            newRowDetaglioDoc.FlagQtaDisponibile = riga.Causale2_FlagQtaDisponibile;
                        newRowDetaglioDoc.FattoreConversione = rowDettagliMovimentazione.FattoreConversione;

                        // A fictitious detail on an article without serial numbers takes the whole
                        // row quantity. Otherwise the source detail quantity is kept.
                        if (rowDettagliMovimentazione.IsDettaglioFittizio && riga.GestitoMatricole == false)
                        {
                            newRowDetaglioDoc.QtaDettaglio = riga.Quantita;
                            newRowDetaglioDoc.QtaDettaglioBase = riga.QuantitaBase;
                        }
                        else
                        {
                            newRowDetaglioDoc.QtaDettaglio = rowDettagliMovimentazione.QtaDettaglio;
                            newRowDetaglioDoc.QtaDettaglioBase = rowDettagliMovimentazione.QtaDettaglioBase;
                        }

                        newRowDetaglioDoc.QtaNonFatturata = rowDettagliMovimentazione.QtaNonFatturata;
                        newRowDetaglioDoc.QtaNonFatturataBase = rowDettagliMovimentazione.QtaNonFatturataBase;
                        newRowDetaglioDoc.QtaNetta = rowDettagliMovimentazione.QtaDettaglio - rowDettagliMovimentazione.QtaNonFatturata;
                        newRowDetaglioDoc.RigaSostituita = rowDettagliMovimentazione.RigaSostituita;
                        newRowDetaglioDoc.DettaglioSostituzione = rowDettagliMovimentazione.DettaglioSostituzione;
                        newRowDetaglioDoc.DettaglioFittizioDaImportazione = rowDettagliMovimentazione.DettaglioFittizioDaImportazione;
                        newRowDetaglioDoc.Precompilato = !rowDettagliMovimentazione.IsDettaglioFittizio;
                        newRowDetaglioDoc.IdDocumentoCollegato = rowDettagliMovimentazione.IdDocumento;
                        newRowDetaglioDoc.IdRigaDocumentoCollegata = rowDettagliMovimentazione.IdRiga;
                        newRowDetaglioDoc.TipoDocumentoCollegato = TipologiaDocumento.AvanzamentoFeedBack;
                        newRowDetaglioDoc.AttributoText1 = rowDettagliMovimentazione.AttributoText1;
                        newRowDetaglioDoc.AttributoText2 = rowDettagliMovimentazione.AttributoText2;
                        newRowDetaglioDoc.AttributoText3 = rowDettagliMovimentazione.AttributoText3;
                        newRowDetaglioDoc.AttributoText4 = rowDettagliMovimentazione.AttributoText4;
                        newRowDetaglioDoc.AttributoText5 = rowDettagliMovimentazione.AttributoText5;
                        newRowDetaglioDoc.AttributoText6 = rowDettagliMovimentazione.AttributoText6;
                        newRowDetaglioDoc.AttributoText7 = rowDettagliMovimentazione.AttributoText7;
                        newRowDetaglioDoc.AttributoText8 = rowDettagliMovimentazione.AttributoText8;
                        newRowDetaglioDoc.AttributoText9 = rowDettagliMovimentazione.AttributoText9;
                        newRowDetaglioDoc.AttributoText10 = rowDettagliMovimentazione.AttributoText10;
                        newRowDetaglioDoc.AttributoNum1 = rowDettagliMovimentazione.AttributoNum1;
                        newRowDetaglioDoc.AttributoNum2 = rowDettagliMovimentazione.AttributoNum2;
                        newRowDetaglioDoc.AttributoNum3 = rowDettagliMovimentazione.AttributoNum3;
                        newRowDetaglioDoc.AttributoNum4 = rowDettagliMovimentazione.AttributoNum4;
                        newRowDetaglioDoc.AttributoNum5 = rowDettagliMovimentazione.AttributoNum5;
                        newRowDetaglioDoc.AttributoDate1 = rowDettagliMovimentazione.AttributoDate1;
                        newRowDetaglioDoc.AttributoDate2 = rowDettagliMovimentazione.AttributoDate2;
                        newRowDetaglioDoc.AttributoDate3 = rowDettagliMovimentazione.AttributoDate3;
                        newRowDetaglioDoc.AttributoDate4 = rowDettagliMovimentazione.AttributoDate4;
                        newRowDetaglioDoc.AttributoDate5 = rowDettagliMovimentazione.AttributoDate5;
                        newRowDetaglioDoc.AttributoBool1 = rowDettagliMovimentazione.AttributoBool1;
                        newRowDetaglioDoc.AttributoBool2 = rowDettagliMovimentazione.AttributoBool2;
                        newRowDetaglioDoc.AttributoBool3 = rowDettagliMovimentazione.AttributoBool3;
                        newRowDetaglioDoc.AttributoBool4 = rowDettagliMovimentazione.AttributoBool4;
                        newRowDetaglioDoc.AttributoBool5 = rowDettagliMovimentazione.AttributoBool5;
                        newRowDetaglioDoc.AttributoBool6 = rowDettagliMovimentazione.AttributoBool6;
                        newRowDetaglioDoc.AttributoBool7 = rowDettagliMovimentazione.AttributoBool7;
                        newRowDetaglioDoc.AttributoBool8 = rowDettagliMovimentazione.AttributoBool8;
                        newRowDetaglioDoc.AttributoBool9 = rowDettagliMovimentazione.AttributoBool9;
                        newRowDetaglioDoc.AttributoBool10 = rowDettagliMovimentazione.AttributoBool10;

                        mMovimentoMagazzinoEntity.DettagliMovimentazione.Add(newRowDetaglioDoc);

                        Common.RigaDettaglioEvasioneCommon newRowDetaglioEvasione = null;
                        int i = 1;
                        // Fulfilment rows match on the same four keys plus the detail and movement
                        // detail numbers. Each one receives the full quantity of the new detail
                        // and links to the row's own source document.
                        foreach (var rigaDettaglioEvasiono in mMovimentoMagazzinoVersamentoLavorato.DettagliEvasione.Where(a => a.IdInterno == riga.IdInterno && a.TipoDocumento == riga.TipoDocumento && a.IdDocumento == riga.IdDocumento
                                        && a.IdRiga == riga.IdRiga && a.NrDettaglio == rowDettagliMovimentazione.NrDettaglio && a.NrDettaglioMovimentazione == rowDettagliMovimentazione.NrDettaglioMovimentazione))
                        {
                            newRowDetaglioEvasione = new Common.RigaDettaglioEvasioneCommon();
                            newRowDetaglioEvasione.IdDocumento = mMovimentoMagazzinoEntity.IdDocumento;
                            newRowDetaglioEvasione.IdRiga = newRowDoc.IdRiga;
                            newRowDetaglioEvasione.NrDettaglio = rowDettagliMovimentazione.NrDettaglio;
                            newRowDetaglioEvasione.NrDettaglioMovimentazione = rowDettagliMovimentazione.NrDettaglioMovimentazione;
                            newRowDetaglioEvasione.NrDettaglioEvasione = i;
                            newRowDetaglioEvasione.TipoDocumentoCollegato = riga.TipoDocumento;
                            newRowDetaglioEvasione.IdDocumentoCollegato = riga.IdDocumento;
                            newRowDetaglioEvasione.IdRigaDocumentoCollegato = riga.IdRiga;
                            newRowDetaglioEvasione.NrDettaglioDocumentoCollegato = rowDettagliMovimentazione.NrDettaglio;
                            newRowDetaglioEvasione.NrDettaglioMovimentazioneDocumentoCollegato = rowDettagliMovimentazione.NrDettaglioMovimentazione;
                            newRowDetaglioEvasione.NrDettaglioEvasioneDocumentoCollegato = rigaDettaglioEvasiono.NrDettaglioEvasione;

                            newRowDetaglioEvasione.QtaDettaglio = newRowDetaglioDoc.QtaDettaglio;
                            newRowDetaglioEvasione.QtaDettaglioBase = newRowDetaglioDoc.QtaDettaglioBase;

                            mMovimentoMagazzinoEntity.DettaglioEvasione.Add(newRowDetaglioEvasione);
                            i++;
                        }
                    }

                    mMovimentoMagazzinoEntity.DettagliMovimentazione.ForEach((a) => a.State = EntityState.Added);
                    mMovimentoMagazzinoEntity.DettaglioEvasione.ForEach((a) => a.State = EntityState.Added);

                    // The parent is remembered after its iteration, so every later linked
                    // component and other row can divide by its quantity.
                    if (riga.TipoRiga == TipoRigaDocumento.Articolo && riga.RigaCollegata == 0)
                        rigaPadre = riga;
                    idRigaProdotto = idRigaProdotto + 1;
                }
                else
                {
                    totaleAnalitico = totaleAnalitico + (riga.ValoreUnitario * (riga.Quantita / rigaPadre.Quantita));
                }

            }
            RigaDocumento newRowDocVersato;
            // Recalculates the totals of the first article row with no linked row, that is the
            // finished product, before the document totals. First throws if no row matches.
            newRowDocVersato = mMovimentoMagazzinoEntity.GetRigheDocumento<RigaDocumento>().Where(a => a.TipoRiga == TipoRigaDocumento.Articolo && a.RigaCollegata == 0).First();
            if (newRowDocVersato != null)
            {
                mMovimentoMagazzinoEntity.CalcolaTotaliRiga(newRowDocVersato);
            }
            mMovimentoMagazzinoEntity.CalcolaTotali();
        }

        /// <summary>
        /// The first causale and deposit come from the report's quality-deposit settings. The
        /// second causale and deposit depend on the action, through the two virtual selectors, and
        /// are applied with SetCausaleMagazzino2Testa and Deposito2.
        /// </summary>
        protected virtual void PrepareTestaMovimentoMagazzinoRapportoCollaudo(TipoAzioneQualita tipoAzioneQualita)
        {
            mMovimentoMagazzinoEntity.CausaleMagazzino = mRapportoCollaudoEntity.CodCausaleScaricoDepQualita;

            CausaleMagazzinoResult causale = AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, mMovimentoMagazzinoEntity.CausaleMagazzino, mMovimentoMagazzinoEntity.DataRegistrazione, false);
            mMovimentoMagazzinoEntity.SetCausaleMagazzinoTesta(causale, false);
            mMovimentoMagazzinoEntity.Deposito = mRapportoCollaudoEntity.CodDepQualita;

            string codCausale2 = GetCausale2DaRapportoCollaudo(tipoAzioneQualita);
            var causaleRow = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, codCausale2);
            mMovimentoMagazzinoEntity.CausaleMagazzino2 = codCausale2;
            mMovimentoMagazzinoEntity.SetCausaleMagazzino2Testa(causaleRow, false);

            string codDeposito = GetDeposito2DaRapportoCollaudo(tipoAzioneQualita);
            var depositoRow = AlbeTorCommon.GetDeposito(AlbeTor, codDeposito);
            mMovimentoMagazzinoEntity.Deposito2 = codDeposito;

            mMovimentoMagazzinoEntity.TipoDocumentoCollegato = TipologiaDocumento.RapportoCollaudo;
            mMovimentoMagazzinoEntity.IdDocumentoCollegato = mRapportoCollaudoEntity.IdRapporto;
            // The registration date is the application's current working date from UserContext,
            // not a date taken from the report.
            mMovimentoMagazzinoEntity.DataRegistrazione = UserContext.Current.DataApplicazione;
            mMovimentoMagazzinoEntity.SetCambioDocumento(AlbeTorCommon.GetCambio(AlbeTor));

            mMovimentoMagazzinoEntity.Origine = TipologiaDocumento.RapportoCollaudo;
            // The comment records the report number so that the movement can be traced back to its
            // inspection report.
            mMovimentoMagazzinoEntity.Commento = "Generato da Rapporto di Collaudo Nr. " + mRapportoCollaudoEntity.NumeroRapporto;
        }

        /// <summary>
        /// Maps the action to the report's loading causale for the operating, reconditioning or
        /// defect deposit. Any other action returns an empty string.
        /// </summary>
        protected virtual string GetCausale2DaRapportoCollaudo(TipoAzioneQualita tipoAzioneQualita)
        {
            string codCausale2 = "";
            switch (tipoAzioneQualita)
            {
                case TipoAzioneQualita.CaricoDepOperativo:
                    codCausale2 = mRapportoCollaudoEntity.CodCausaleCaricoDepOperativo;
                    break;
                case TipoAzioneQualita.CaricoDepRicondizionamento:
                    codCausale2 = mRapportoCollaudoEntity.CodCausaleCaricoDepRicondizionamento;
                    break;
                case TipoAzioneQualita.CaricoDepDifettosita:
                    codCausale2 = mRapportoCollaudoEntity.CodCausaleCaricoDepDifettosita;
                    break;
            }
            return codCausale2;
        }

        /// <summary>
        /// Maps the action to the matching destination deposit code on the report. Any other action
        /// returns an empty string.
        /// </summary>
        protected virtual string GetDeposito2DaRapportoCollaudo(TipoAzioneQualita tipoAzioneQualita)
        {
            string codDeposito = "";
            switch (tipoAzioneQualita)
            {
                case TipoAzioneQualita.CaricoDepOperativo:
                    codDeposito = mRapportoCollaudoEntity.CodDepOperativo;
                    break;
                case TipoAzioneQualita.CaricoDepRicondizionamento:
                    codDeposito = mRapportoCollaudoEntity.CodDepRicondizionamento;
                    break;
                case TipoAzioneQualita.CaricoDepDifettosita:
                    codDeposito = mRapportoCollaudoEntity.CodDepDifettosita;
                    break;
            }
            return codDeposito;
        }

        protected virtual void PrepareRigheMovimentoMagazzinoRapportoCollaudo(TipoAzioneQualita tipoAzioneQualita)
        {
            /* Dati movimento su cui caricare */
            RigaDocumento rigaMovimentoEvaso = GetRigaMovimentoCaricoDepQualita();

            /* Carico dettaglio movimento di scarico sulla riga del movimento generato */
            RigaDocumento newRowDoc = (RigaDocumento)mMovimentoMagazzinoEntity.GetRigheDocumento<RigaDocumento>().CreateRow();
            // One movement row covers the whole report, and every matching report row becomes a
            // pair of details on it.
            mMovimentoMagazzinoEntity.GetRigheDocumento<RigaDocumento>().Add(newRowDoc);

            // The article comes from the report, and the product record supplies the description
            // and the lot, serial and variant settings below.
            newRowDoc.IdDocumento = mMovimentoMagazzinoEntity.IdDocumento;
            newRowDoc.Articolo = mRapportoCollaudoEntity.Articolo;

            ProdottiArticoli prodotto = AlbeTorCommon.GetProdottiArticoli(AlbeTor, mRapportoCollaudoEntity.Articolo);

            newRowDoc.Descrizione = prodotto.Descrizione;

            // The row's first causale repeats the header causale. Its availability and
            // deposit-to-deposit flags come from a lookup at the entity's registration date.
            string codCausale1 = mMovimentoMagazzinoEntity.CausaleMagazzino;
            CausaleMagazzinoResult causaleRow1 = AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, codCausale1, mMovimentoMagazzinoEntity.DataRegistrazione, false);
            newRowDoc.Causale1 = codCausale1;
            newRowDoc.Causale1_FlagQtaDisponibile = causaleRow1.CausaleMagazzino.FlagQtaDisponibile;
            newRowDoc.Causale1_MovimentoDaDepositoADeposito = causaleRow1.CausaleMagazzino.MovimentoDaDepositoADeposito;

            // The second causale repeats the header's CausaleMagazzino2 set by the header step,
            // with its flags looked up the same way.
            string codCausale2 = mMovimentoMagazzinoEntity.CausaleMagazzino2;
            CausaleMagazzinoResult causaleRow2 = AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, codCausale2, mMovimentoMagazzinoEntity.DataRegistrazione, false);
            newRowDoc.Causale2 = codCausale2;
            newRowDoc.Causale2_FlagQtaDisponibile = causaleRow2.CausaleMagazzino.FlagQtaDisponibile;
            newRowDoc.Causale2_MovimentoDaDepositoADeposito = causaleRow2.CausaleMagazzino.MovimentoDaDepositoADeposito;

            newRowDoc.GestitoLotti = prodotto.GestitoLotti;
            newRowDoc.LottiAutomatici = prodotto.LottiAutomatici;
            newRowDoc.GestitoMatricole = prodotto.GestitoMatricole;
            newRowDoc.MatricoleAutomatiche = prodotto.MatricoleAutomatiche;
            newRowDoc.ClasseNumerazioneLotti = newRowDoc.ClasseNumerazioneLotti;
            newRowDoc.ClasseNumerazioneMatricole = newRowDoc.ClasseNumerazioneMatricole;

            // The row's first deposit is the report's quality deposit, with its location settings
            // read through GetDeposito.
            string codDeposito1 = mRapportoCollaudoEntity.CodDepQualita;
            Common.Deposito depositoRow1 = AlbeTorCommon.GetDeposito(AlbeTor, codDeposito1);
            newRowDoc.Deposito1 = codDeposito1;
            newRowDoc.Deposito1_GestisceUbicazioni = depositoRow1.GestisceUbicazioni;
            newRowDoc.Deposito1_NumeroCoordinate = depositoRow1.NumeroCoordinate;
            newRowDoc.Deposito1_UbicazioniFacoltative = depositoRow1.UbicazioniFacoltative;

            // Conversion factors, base unit and unit value come from the original movement row
            // read above, while the unit of measure comes from the report.
            newRowDoc.FattoreConversione = rigaMovimentoEvaso.FattoreConversione;
            newRowDoc.UnitaMisura = mRapportoCollaudoEntity.CodUnMis;
            newRowDoc.UnitaMisuraBase = rigaMovimentoEvaso.UnitaMisuraBase;
            newRowDoc.FattoreConversioneVariabile = rigaMovimentoEvaso.FattoreConversioneVariabile;
            newRowDoc.ValoreUnitario = rigaMovimentoEvaso.ValoreUnitario;
            newRowDoc.GestitoVarianti = prodotto.GestitoVarianti;
            newRowDoc.NumeroVarianti = prodotto.NumeroVarianti;

            // The row's second deposit repeats the header Deposito2, with its location settings
            // read through GetDeposito.
            string codDeposito2 = mMovimentoMagazzinoEntity.Deposito2;
            Common.Deposito depositoRow2 = AlbeTorCommon.GetDeposito(AlbeTor, codDeposito2);
            newRowDoc.Deposito2 = codDeposito2;
            newRowDoc.Deposito2_GestisceUbicazioni = depositoRow2.GestisceUbicazioni;
            newRowDoc.Deposito2_NumeroCoordinate = depositoRow2.NumeroCoordinate;
            newRowDoc.Deposito2_UbicazioniFacoltative = depositoRow2.UbicazioniFacoltative;

            /* Carico dettagli movimentazione e relativo evaso su dettaglio movimento di scarico sul nuovo movimento */

            //splittare le righe del dettaglio in base alla causale di destinazione
            foreach (RigaRapportoCollaudo row in mRapportoCollaudoEntity.RigheRapporto.Where(a => a.DettaglioScaricato == false && a.TipoAzione == tipoAzioneQualita))
            {
                // Each report row that is not yet unloaded (DettaglioScaricato false) and has the
                // matching action produces two details. Detail 1 is the original movement detail
                // read back and re-keyed to this document and row.
                Common.RigaDettaglioMovimentazioneBase rigaDettaglioMovimentoEvasoRow1 = GetDettaglioMovimentoCaricoDepQualita(row);
                rigaDettaglioMovimentoEvasoRow1.IdDocumento = mMovimentoMagazzinoEntity.IdDocumento;
                rigaDettaglioMovimentoEvasoRow1.IdRiga = newRowDoc.IdRiga;
                rigaDettaglioMovimentoEvasoRow1.NrDettaglio = 1;
                mMovimentoMagazzinoEntity.DettagliMovimentazione.Add(rigaDettaglioMovimentoEvasoRow1);

                // Detail 2 is a clone of detail 1, linked to it through
                // NrDettaglioMovimentazioneLink. Its coordinate ids are cleared so the destination
                // location is not inherited from the source deposit.
                Common.RigaDettaglioMovimentazioneBase rigaDettaglioMovimentoEvasoRow2 = (Common.RigaDettaglioMovimentazioneBase)rigaDettaglioMovimentoEvasoRow1.Clone();
                rigaDettaglioMovimentoEvasoRow2.NrDettaglio = 2;
                rigaDettaglioMovimentoEvasoRow2.NrDettaglioMovimentazioneLink = rigaDettaglioMovimentoEvasoRow1.NrDettaglioMovimentazione;
                rigaDettaglioMovimentoEvasoRow2.NrRigaDettaglioFiltrato = 1;
                rigaDettaglioMovimentoEvasoRow2.IdCoordinataX = 0;
                rigaDettaglioMovimentoEvasoRow2.IdCoordinataY = 0;
                rigaDettaglioMovimentoEvasoRow2.IdCoordinataZ = 0;
                rigaDettaglioMovimentoEvasoRow2.IdCoordinataW = 0;
                mMovimentoMagazzinoEntity.DettagliMovimentazione.Add(rigaDettaglioMovimentoEvasoRow2);
            }

            // Marks all details in the target as Added once both details of every report row are
            // in place.
            mMovimentoMagazzinoEntity.DettagliMovimentazione.ForEach((a) => a.State = EntityState.Added);

            /* Calcolo qta e relativa qtabase */
            newRowDoc.Quantita = (from a in mMovimentoMagazzinoEntity.DettagliMovimentazione where a.NrDettaglio == 1 select a.QtaDettaglio).Sum();
            // Only detail-1 entries are summed, so the cloned detail-2 entries are not counted
            // twice. Example: two report rows of 4 and 6 give Quantita 10. The sum runs over all
            // details in the target.
            newRowDoc.QuantitaBase = (from a in mMovimentoMagazzinoEntity.DettagliMovimentazione where a.NrDettaglio == 1 select a.QtaDettaglioBase).Sum();

            // Row totals are computed once the summed quantities are set, and then document
            // totals.
            mMovimentoMagazzinoEntity.CalcolaTotaliRiga(newRowDoc);
            mMovimentoMagazzinoEntity.CalcolaTotali();
        }

        #endregion
    }
}
