/*
 * Builds a split-payment transfer entry (PrimaNotaContabileEntity) from a source document entry
 * (PrimaNotaDocumentoEntity) and the company accounting parameters. Fill sets the header first,
 * then adds two rows, then recalculates totals. The first row carries the summed VAT on either the
 * customer/supplier account or the header counterpart account. The second row moves the same VAT
 * to the split-payment VAT or supplier-debit account on the opposite side. When the
 * customer/supplier row is used, closing installments are appended to ScadenzeChiusura against the
 * document's opening installments. With the ControlloDiGestione module, analytic cost-centre and
 * job movements are also written for the first row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Contabilita;
using Pellarex.Scadenziario;

namespace Pellarex.Common
{
	/// <summary>
	/// The constructor is protected, so instances come only from derived types, which pass the item
	/// name through to DataLayerBase.
	/// </summary>
	public class PrimaNotaGirocontoSplitPaymentPrepare : DataLayerBase
	{
        /// <summary>
        /// Written to IdScadenza of every row built by CreateRigaClienteFornitore, whichever branch
        /// (counterpart or customer/supplier) is taken.
        /// </summary>
        private const int ID_SCADENZA_DA_IMPOSTARE = -1;
        /// <summary>
        /// Passed as the annotation text of every closing installment that GeneraScadenzeChiusura
        /// creates through ChiudiScadenza.
        /// </summary>
        private const string ANNOTAZIONE = "Split Payment";

		protected PrimaNotaGirocontoSplitPaymentPrepare(string itemName)
            : base(itemName)
        { }

        /// <summary>
        /// Order matters here. FillRighe reads header values that FillTesta sets, such as
        /// DataDocumento for closing installments and Impostazioni for the analytic settings.
        /// CalcolaTotali runs last so the totals include both rows.
        /// </summary>
        public void Fill(PrimaNotaDocumentoEntity primaNotaDocumentoEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            FillTesta(primaNotaDocumentoEntity, primaNotaContabileEntity);
            FillRighe(primaNotaDocumentoEntity, primaNotaContabileEntity);
            primaNotaContabileEntity.CalcolaTotali();
        }

        private void FillTesta(PrimaNotaDocumentoEntity primaNotaDocumentoEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            // Read once here and used twice: for choosing the causale, and as the company
            // parameters stored in Impostazioni at the end of this method.
            var parCont = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            // Gestisco la causale contabile
            string causaleContabile = GetCausaleContabile(primaNotaDocumentoEntity.TipoRegistroIva, parCont);
            primaNotaContabileEntity.CausaleContabile = causaleContabile;
            primaNotaContabileEntity.DataRegistrazione = primaNotaDocumentoEntity.DataRegistrazione;
            primaNotaContabileEntity.DataDocumento = primaNotaDocumentoEntity.DataDocumento;
            primaNotaContabileEntity.DataCompetenzaContabile = primaNotaDocumentoEntity.DataCompetenzaContabile;
            // The header fixing is always 1, while each row copies the Fixing of the source
            // document.
            primaNotaContabileEntity.Fixing = 1M;
            primaNotaContabileEntity.Divisa = primaNotaDocumentoEntity.Divisa;
            // The comment text fills the document number and the document date into the format,
            // with the date written in the current user's date format.
            primaNotaContabileEntity.Commento = new TextItem("SplitPaym. Doc.{0} del {1}", -1, new string[] { primaNotaDocumentoEntity.NumeroDocumento, primaNotaDocumentoEntity.DataDocumento.ToString(CurrentUserContext.Data(UserContext.Current)) }).ToString();
            primaNotaContabileEntity.Proprieta = "DFPN";

            // Numbering is looked up for the PrimaNotaEDI document type in the accounting family,
            // with no register, on the registration date and with the entity's own
            // CodiceNumerazione.
            var numerazioneRegistroBase = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor,
                                                    TipologiaDocumento.PrimaNotaEDI,
                                                    primaNotaContabileEntity.DataRegistrazione,
                                                    TipoFamigliaDocumento.Contabile,
                                                    TipoRegistro.Nessuno,
                                                    primaNotaContabileEntity.CodiceNumerazione);
            
            // The protocol is taken from UltimoNumero only when the entity state is not None.
            // Riferimento below is copied in every case.
            if (primaNotaContabileEntity.EntityState != CardEntityState.None)
            {
                primaNotaContabileEntity.Protocollo = numerazioneRegistroBase.UltimoNumero;
            }
            
            primaNotaContabileEntity.Riferimento = numerazioneRegistroBase.Riferimento;

            // The causale record is loaded by the code chosen in GetCausaleContabile, so
            // CausaleContabile must be assigned before this call.
            primaNotaContabileEntity.SetCausale(AlbeTorCommon.GetCausaliContabili(this.AlbeTor, primaNotaContabileEntity.CausaleContabile), true);
            // Fiscal years are resolved separately for the registration date and the competence
            // date, because the two dates can fall in different years.
            primaNotaContabileEntity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(this.AlbeTor, primaNotaContabileEntity.DataRegistrazione));
            primaNotaContabileEntity.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(this.AlbeTor, primaNotaContabileEntity.DataCompetenzaContabile));
            primaNotaContabileEntity.Impostazioni.SetParametriAzienda(parCont);
            primaNotaContabileEntity.SetCambio(AlbeTorCommon.GetCambio(this.AlbeTor));
        }

        /// <summary>
        /// Only the purchases register selects CausaleContabileSplitPayment Passivo; sales and
        /// every other register use CausaleContabileSplitPayment. When the chosen parameter is null
        /// or empty, the constant code below is used instead. For example, a sales document with an
        /// empty CausaleContabileSplitPayment gets "GC".
        /// </summary>
        private string GetCausaleContabile(Pellarex.Enum.TipoRegistro tipoRegistroIva, ParametriAziendaContabili parCont)
        {
            string causaleContabile = string.Empty;

            if (tipoRegistroIva == TipoRegistro.Acquisti)
                causaleContabile = parCont.CausaleContabileSplitPaymentPassivo;
            else
                causaleContabile = parCont.CausaleContabileSplitPayment;

            if (string.IsNullOrEmpty(causaleContabile))
                causaleContabile = "GC";

            return causaleContabile;
        }

        private void FillRighe(PrimaNotaDocumentoEntity primaNotaDocumentoEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            // The installment id comes from the first document row whose IdAnagrafica matches the
            // document's. If any opening installment with a non-zero number matches that
            // anagrafica and id, the row is built on the customer/supplier account (controparte
            // false). Otherwise it is built on the header counterpart account (controparte true).
            int idScadenza = primaNotaDocumentoEntity.GetRigheContabili<PrimaNotaRigaDocumento>()
                                                     .FirstOrDefault(r => r.IdAnagrafica == primaNotaDocumentoEntity.IdAnagrafica)
                                                     .IdScadenza;

            //Se ho generato le scadenze
            if (primaNotaDocumentoEntity.ScadenzeApertura.Where(r => (r.NumeroRata != 0) && (r.IdAnagrafica == primaNotaDocumentoEntity.IdAnagrafica) && (r.IdScadenza == idScadenza)).Count() != 0)
                CreateRigaClienteFornitore(primaNotaDocumentoEntity, primaNotaContabileEntity, false);
            else
                CreateRigaClienteFornitore(primaNotaDocumentoEntity, primaNotaContabileEntity, true);

            // The VAT reversal row is added after the customer/supplier or counterpart row, so it
            // is always the second row of the entry.
            CreaStornoIva(primaNotaDocumentoEntity, primaNotaContabileEntity);
        }

        /// <summary>
        /// With controparte true, the account comes from the header row (IdAnagrafica 0, TipoRiga
        /// Testa), and the new row has no anagrafica and no closing installments. With controparte
        /// false, the account comes from the document's customer/supplier row, and closing
        /// installments are generated. The amount is always the sum of the document's VAT rows, on
        /// a side chosen by anagrafica type and VAT sign.
        /// </summary>
        private void CreateRigaClienteFornitore(PrimaNotaDocumentoEntity primaNotaDocumentoEntity, PrimaNotaContabileEntity primaNotaContabileEntity,
                                                bool controparte)
        {
            PrimaNotaRigaDocumento rigaContabileSource;
            if (controparte)
            {
                rigaContabileSource = primaNotaDocumentoEntity.GetRigheContabili<PrimaNotaRigaDocumento>()
                                                              .FirstOrDefault(r => r.IdAnagrafica == 0 && r.TipoRiga == TipoRigaPrimaNota.Testa);
            }
            else
            {
                rigaContabileSource = primaNotaDocumentoEntity.GetRigheContabili<PrimaNotaRigaDocumento>()
                                                              .FirstOrDefault(r => r.IdAnagrafica == primaNotaDocumentoEntity.IdAnagrafica);
            }

            //Creo la riga di storno
            var rigaCosto = (PrimaNotaRigaContabile)primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            // The row joins the collection right after creation, so it is already part of the
            // entry while its fields and amounts are set below.
            primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaCosto);
            
            rigaCosto.TipoRiga = TipoRigaPrimaNota.RigaClienteFornitoreCarter;
            rigaCosto.IdAnagrafica = controparte ? 0 : primaNotaDocumentoEntity.IdAnagrafica;
            // The counterpart row gets Nessuna. Otherwise, a sales VAT register gives Cliente, and
            // any other register gives Fornitore.
            rigaCosto.TipoAnagrafica = (controparte) ? TipoAnagraficaOperativa.Nessuna : 
                                                        (primaNotaDocumentoEntity.TipoRegistroIva == TipoRegistro.Vendite ? TipoAnagraficaOperativa.Cliente : 
                                                                                                                             TipoAnagraficaOperativa.Fornitore);
            rigaCosto.CodiceConto = rigaContabileSource.CodiceConto;
            // Account, anagrafica type and anagrafica id are passed in here, so all three must be
            // assigned above before this call.
            rigaCosto.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor, rigaCosto.CodiceConto, rigaCosto.TipoAnagrafica,
                rigaCosto.IdAnagrafica, primaNotaDocumentoEntity.DataCompetenzaContabile, primaNotaDocumentoEntity.DataRegistrazione)); 
            // SezioneBilancio and the GeneraMovimentoAnalitico flags of this row are read later in
            // the analytic block, which runs after this call.
            rigaCosto.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, rigaCosto.CodiceConto),
                                       primaNotaDocumentoEntity.GeneraMovimentoCommessa,
                                       primaNotaDocumentoEntity.GeneraMovimentoCentroDiCosto);

            rigaCosto.IdScadenza = ID_SCADENZA_DA_IMPOSTARE;
            rigaCosto.CodiceDivisa = primaNotaDocumentoEntity.Divisa;
            rigaCosto.Fixing = primaNotaDocumentoEntity.Fixing;
            
            // Se è un cliente/fornitore allora dovrò avere una rata di scadenza di tipo chiusura
            if (!controparte)
            {
                // Marking the row as a closing with GeneraScadenze links it to the closing
                // installments that GeneraScadenzeChiusura appends to the entry's
                // ScadenzeChiusura.
                rigaCosto.TipoScadenzaCollegata = TipoRata.Chiusura;
                rigaCosto.GeneraScadenze = true;

                GeneraScadenzeChiusura(primaNotaDocumentoEntity, primaNotaContabileEntity);
            }

            //Imposto l'importo
            if (rigaCosto.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
            {
                #region Gestisco le righe di giroconto
                // For a customer, a positive VAT sign puts the VAT total in Avere. For example,
                // VAT rows with Imposta 22 and 11 give ImportoAvere 33 and ImportoDare 0. A
                // negative sign moves the same total to Dare.
                if (primaNotaDocumentoEntity.CausaleEDI.SegnoIVA == Segno.Positivo)
                {
                    rigaCosto.ImportoAvere = primaNotaDocumentoEntity.RigheIva.Sum(r => r.Imposta);
                    rigaCosto.ImportoAvereVB = primaNotaDocumentoEntity.RigheIva.Sum(r => r.ImpostaVB);
                    rigaCosto.ImportoDare = 0;
                    rigaCosto.ImportoDareVB = 0;
                }
                else
                {
                    rigaCosto.ImportoAvere = 0;
                    rigaCosto.ImportoAvereVB = 0;
                    rigaCosto.ImportoDare = primaNotaDocumentoEntity.RigheIva.Sum(r => r.Imposta);
                    rigaCosto.ImportoDareVB = primaNotaDocumentoEntity.RigheIva.Sum(r => r.ImpostaVB);
                }
                #endregion
            }
            else if (rigaCosto.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
            {
                #region Gestisco le righe di giroconto
                // For a supplier the sides are mirrored: a positive VAT sign puts the VAT total in
                // Dare, and a negative sign puts it in Avere.
                if (primaNotaDocumentoEntity.CausaleEDI.SegnoIVA == Segno.Positivo)
                {
                    rigaCosto.ImportoDare = primaNotaDocumentoEntity.RigheIva.Sum(r => r.Imposta);
                    rigaCosto.ImportoDareVB = primaNotaDocumentoEntity.RigheIva.Sum(r => r.ImpostaVB);
                    rigaCosto.ImportoAvere = 0;
                    rigaCosto.ImportoAvereVB = 0;
                }
                else
                {
                    rigaCosto.ImportoDare = 0;
                    rigaCosto.ImportoDareVB = 0;
                    rigaCosto.ImportoAvere = primaNotaDocumentoEntity.RigheIva.Sum(r => r.Imposta);
                    rigaCosto.ImportoAvereVB = primaNotaDocumentoEntity.RigheIva.Sum(r => r.ImpostaVB);
                }
                #endregion
            }
            else
            {
                #region Gestisco le righe di giroconto
                // For the counterpart row, the side depends on the register type of CausaleEDI,
                // not on the document's TipoRegistroIva. Sales with a negative sign, or purchases
                // with a positive sign, go to Dare. Every other combination goes to Avere.
                if (((primaNotaDocumentoEntity.CausaleEDI.TipoRegistro == TipoRegistro.Vendite) && (primaNotaDocumentoEntity.CausaleEDI.SegnoIVA == Segno.Negativo)) ||
                    ((primaNotaDocumentoEntity.CausaleEDI.TipoRegistro == TipoRegistro.Acquisti) && (primaNotaDocumentoEntity.CausaleEDI.SegnoIVA == Segno.Positivo)))
                {
                    rigaCosto.ImportoDare = primaNotaDocumentoEntity.RigheIva.Sum(r => r.Imposta);
                    rigaCosto.ImportoDareVB = primaNotaDocumentoEntity.RigheIva.Sum(r => r.ImpostaVB);
                    rigaCosto.ImportoAvere = 0;
                    rigaCosto.ImportoAvereVB = 0;
                }
                else
                {
                    rigaCosto.ImportoDare = 0;
                    rigaCosto.ImportoDareVB = 0;
                    rigaCosto.ImportoAvere = primaNotaDocumentoEntity.RigheIva.Sum(r => r.Imposta);
                    rigaCosto.ImportoAvereVB = primaNotaDocumentoEntity.RigheIva.Sum(r => r.ImpostaVB);
                }
                #endregion
            }

            // IdPrimaNota is copied only when the entry already has a positive id; otherwise the
            // row keeps the value it was created with.
            if (primaNotaContabileEntity.IdPrimaNota > 0)
                rigaCosto.IdPrimaNota = primaNotaContabileEntity.IdPrimaNota;

            // This whole analytic block runs only when the ControlloDiGestione module is enabled.
            // Without it, no cost-centre or job movement is touched.
            if (LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione))
            {
                // The branches above leave one side at zero, so this sum is simply the non-zero
                // base amount. It is then negated for an economic row in Dare or a patrimonial row
                // in Avere. For example, economic Dare 100 gives -100, and patrimonial Dare 100
                // stays 100. Only the job movement uses this signed value.
                decimal importoRiga = rigaCosto.ImportoDareVB + rigaCosto.ImportoAvereVB;

                if ((((rigaCosto.SezioneBilancio == SezioneBilancio.Economico) && (rigaCosto.ImportoDareVB != 0)) ||
                     ((rigaCosto.SezioneBilancio == SezioneBilancio.Patrimoniale) && (rigaCosto.ImportoAvereVB != 0))))
                {
                    importoRiga *= -1;
                }

                // An existing cost-centre movement for this entry supplies its header id. When
                // none is found, the id stays 0 and no header is recreated below.
                Pellarex.Common.MovimentiAnaliticiCDCDettagliDataLayer movAnaCdcDaLay = this.CreateDataLayer<Pellarex.Common.MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer");
                Pellarex.Common.MovimentoAnaliticoCdc movAnaCdc = movAnaCdcDaLay.Read_PrimaNota(primaNotaContabileEntity.IdPrimaNota);
                int idMovCDCTesta = movAnaCdc == null ? 0 : movAnaCdc.Testa.IdMovCDC;
                // When analytics follow general accounting and opening analytics are recovered,
                // the cost-centre coordinates are copied from the document's analytic row linked
                // to the source row's IdRiga. A detail is added only if that linked row exists and
                // this row generates cost-centre movements. Otherwise an existing header is
                // recreated through CreaTestaMovimentoCdcDettagli.
                if (primaNotaContabileEntity.Impostazioni.ANASegueCOGE == true)
                {
                    if ((primaNotaContabileEntity.Impostazioni.RecuperaAnaCdcAperture == true) && (primaNotaDocumentoEntity.GetMovimentoAnaliticoCdc() != null))
                    {
                        RigaMovimentoAnaliticoCdcCollegatoEntity rigaAnaliticaTest = primaNotaDocumentoEntity.GetMovimentoAnaliticoCdc()
                                                                                                             .Righe.Where(a => a.LinkIdRigaPrimaNota == rigaContabileSource.IdRiga)
                                                                                                             .FirstOrDefault();

                        if ((rigaAnaliticaTest != null) && (rigaCosto.GeneraMovimentoAnaliticoCDC == true))
                        {
                            movAnaCdcDaLay.AddMovimentoAnaliticoCDCDettagli(primaNotaContabileEntity,
                                                                            rigaCosto.ImportoDareVB, rigaCosto.ImportoAvereVB,
                                                                            rigaCosto.CodiceConto, rigaAnaliticaTest.CodiceCDC, rigaAnaliticaTest.CodSottoCdc,
                                                                            rigaAnaliticaTest.ContoAnalitico, rigaAnaliticaTest.CausaleAnalitica,
                                                                            rigaAnaliticaTest.CodLineaProdotto, rigaAnaliticaTest.CodUnitaBusiness,
                                                                            rigaCosto.IdRiga, rigaCosto.SezioneBilancio, idMovCDCTesta);
                        }
                    }
                    else if (idMovCDCTesta != 0)
                    {
                        movAnaCdcDaLay.CreaTestaMovimentoCdcDettagli(primaNotaContabileEntity, idMovCDCTesta);
                    }
                }
                else if (idMovCDCTesta != 0)
                {
                    // With ANASegueCOGE off, only an existing cost-centre header is recreated, and
                    // no detail is added for this row.
                    movAnaCdcDaLay.CreaTestaMovimentoCdcDettagli(primaNotaContabileEntity, idMovCDCTesta);
                }

                // The job movement follows the same pattern as the cost-centre one, but it is not
                // gated by ANASegueCOGE. It also receives the signed importoRiga rather than
                // separate Dare and Avere amounts.
                Pellarex.Common.MovimentiAnaliticiComDataLayer MovAnaComDaLay = this.CreateDataLayer<Pellarex.Common.MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
                Pellarex.Common.MovimentoAnaliticoCom movAnaCOM = MovAnaComDaLay.Read_PrimaNota(primaNotaContabileEntity.IdPrimaNota);
                int idMovCommessaTesta = movAnaCOM == null ? 0 : movAnaCOM.Testa.IdMovCommessa;
                if ((primaNotaContabileEntity.Impostazioni.RecuperaAnaComAperture == true) && (primaNotaDocumentoEntity.GetMovimentoAnaliticoCom() != null))
                {
                    RigaMovimentoAnaliticoComCollegatoEntity rigaAnaliticaCom = 
                        primaNotaDocumentoEntity.GetMovimentoAnaliticoCom()
                                                .Righe.Where(r => r.LinkIdRigaPrimaNota == rigaContabileSource.IdRiga)
                                                .FirstOrDefault();

                    if ((rigaAnaliticaCom != null) && (rigaCosto.GeneraMovimentoAnaliticoCom == true))
                    {
                        MovAnaComDaLay.AddMovimentoAnaliticoCom(
                            primaNotaContabileEntity, importoRiga, rigaCosto.CodiceConto,
                            rigaAnaliticaCom.CodCommessa, rigaAnaliticaCom.CodSottoCommessa,
                            rigaAnaliticaCom.ContoAnalitico, rigaAnaliticaCom.CausaleAnalitica,
                            rigaAnaliticaCom.CodLineaProdotto, rigaAnaliticaCom.CodUnitaBusiness,
                            rigaCosto.IdRiga, rigaCosto.SezioneBilancio, idMovCommessaTesta, rigaAnaliticaCom.TipoMovimento);
                    }
                }
                else if (idMovCommessaTesta != 0)
                {
                    // The job header is recreated only when a movement already exists for this
                    // entry and opening analytics are not being recovered from the document.
                    MovAnaComDaLay.CreaTestaMovimentoCom(primaNotaContabileEntity, idMovCommessaTesta);
                }
            }
        }

        /// <summary>
        /// For sales, the account is ContoIvaSplitPayment, or ContoIvaDebito when that parameter is
        /// empty. Every other register uses ContoDebitoFornitoreSplitPayment. TipoAnagrafica and
        /// IdAnagrafica are never assigned on this row, so the lookup below receives whatever
        /// CreateRow left in them.
        /// </summary>
        private void CreaStornoIva(PrimaNotaDocumentoEntity primaNotaDocumentoEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            PrimaNotaRigaDocumento rigaContabileSource = primaNotaDocumentoEntity.GetRigheContabili<PrimaNotaRigaDocumento>()
                                                                                .FirstOrDefault(r => r.IdAnagrafica == primaNotaDocumentoEntity.IdAnagrafica);

            //Creo la riga di storno
            PrimaNotaRigaContabile rigaCosto = (PrimaNotaRigaContabile)primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            rigaCosto.TipoRiga = TipoRigaPrimaNota.RigaClienteFornitoreCarter;

            var parCont = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);

            if (primaNotaDocumentoEntity.TipoRegistroIva == TipoRegistro.Vendite)
                rigaCosto.CodiceConto = string.IsNullOrEmpty(parCont.ContoIvaSplitPayment)
                                      ? parCont.ContoIvaDebito
                                      : parCont.ContoIvaSplitPayment;
            else
                rigaCosto.CodiceConto = parCont.ContoDebitoFornitoreSplitPayment;

            rigaCosto.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor, rigaCosto.CodiceConto, rigaCosto.TipoAnagrafica,
                rigaCosto.IdAnagrafica, primaNotaDocumentoEntity.DataCompetenzaContabile, primaNotaDocumentoEntity.DataRegistrazione));
            rigaCosto.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, rigaCosto.CodiceConto),
                                       primaNotaDocumentoEntity.GeneraMovimentoCommessa,
                                       primaNotaDocumentoEntity.GeneraMovimentoCentroDiCosto);

            // Sales with a positive VAT sign put the total in Dare, which is opposite to the
            // customer row's Avere, so the two rows balance. For example, Imposta 33 gives
            // customer Avere 33 and VAT Dare 33. A negative sign reverses both rows.
            if (primaNotaDocumentoEntity.TipoRegistroIva == TipoRegistro.Vendite)
            {
                if (primaNotaDocumentoEntity.CausaleEDI.SegnoIVA == Segno.Positivo)
                {
                    rigaCosto.ImportoAvere = 0;
                    rigaCosto.ImportoAvereVB = 0;

                    rigaCosto.ImportoDare = primaNotaDocumentoEntity.RigheIva.Sum(r => r.Imposta);
                    rigaCosto.ImportoDareVB = primaNotaDocumentoEntity.RigheIva.Sum(r => r.ImpostaVB);
                }
                else
                {
                    rigaCosto.ImportoAvere = primaNotaDocumentoEntity.RigheIva.Sum(r => r.Imposta);
                    rigaCosto.ImportoAvereVB = primaNotaDocumentoEntity.RigheIva.Sum(r => r.ImpostaVB);

                    rigaCosto.ImportoDare = 0;
                    rigaCosto.ImportoDareVB = 0;
                }
            }

            // Purchases mirror the sales case: a positive sign puts the total in Avere, against
            // the supplier row's Dare. A register that is neither sales nor purchases gets no
            // amounts assigned here.
            if (primaNotaDocumentoEntity.TipoRegistroIva == TipoRegistro.Acquisti)
            {
                if (primaNotaDocumentoEntity.CausaleEDI.SegnoIVA == Segno.Positivo)
                {
                    rigaCosto.ImportoDare = 0;
                    rigaCosto.ImportoDareVB = 0;

                    rigaCosto.ImportoAvere = primaNotaDocumentoEntity.RigheIva.Sum(r => r.Imposta);
                    rigaCosto.ImportoAvereVB = primaNotaDocumentoEntity.RigheIva.Sum(r => r.ImpostaVB);
                }
                else
                {
                    rigaCosto.ImportoDare = primaNotaDocumentoEntity.RigheIva.Sum(r => r.Imposta);
                    rigaCosto.ImportoDareVB = primaNotaDocumentoEntity.RigheIva.Sum(r => r.ImpostaVB);

                    rigaCosto.ImportoAvere = 0;
                    rigaCosto.ImportoAvereVB = 0;
                }
            }

            rigaCosto.CodiceDivisa = primaNotaDocumentoEntity.Divisa;
            rigaCosto.Fixing = primaNotaDocumentoEntity.Fixing;

            if (primaNotaContabileEntity.IdPrimaNota > 0)
                rigaCosto.IdPrimaNota = primaNotaContabileEntity.IdPrimaNota;

            // Unlike the customer/supplier row, this row is added only after all its fields and
            // amounts are set.
            primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaCosto);
        }
        
        /// <summary>
        /// The closing installments are chosen by the payment condition. If its VAT handling is
        /// DivisioneImponibileImposta, or the document has manual installments, TotaleImposta is
        /// spread over the document's numbered opening installments. Otherwise the whole VAT-row
        /// total closes installment 1 only.
        /// </summary>
        private void GeneraScadenzeChiusura(PrimaNotaDocumentoEntity primaNotaDocumentoEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            decimal importoChiusura = 0;
            decimal importoChiusuraVB = 0;

            // Both ids come from the first document row matching the document's anagrafica. idRiga
            // later becomes the closing rows' IdRiga and, negated, their IdScadenza.
            int idRiga = primaNotaDocumentoEntity.GetRigheContabili<PrimaNotaRigaDocumento>()
                                                 .FirstOrDefault(r => r.IdAnagrafica == primaNotaDocumentoEntity.IdAnagrafica)
                                                 .IdRiga;

            int idScadenza = primaNotaDocumentoEntity.GetRigheContabili<PrimaNotaRigaDocumento>()
                                                     .FirstOrDefault(r => r.IdAnagrafica == primaNotaDocumentoEntity.IdAnagrafica)
                                                     .IdScadenza;

            if (AlbeTorCommon.GetCondizionePagamento(this.AlbeTor,
                                                        primaNotaDocumentoEntity.CondizionePagamento).TipoGestioneIva == TipoGestioneIva.DivisioneImponibileImposta ||
                    primaNotaDocumentoEntity.ScadenzeManuali == true)
            {
                // Se lo regolarizza con il suo codice allora devo generare una scadenza di tipo chiusura per far si che poi venga
                // chiusa la prima nota/scadenza di provenienza

                // Prendo le rate del documento e le chiudo
                int countRateScadenzeApertura = primaNotaDocumentoEntity.ScadenzeApertura.Where(r => (r.NumeroRata != 0) && (r.IdAnagrafica == primaNotaDocumentoEntity.IdAnagrafica) && (r.IdScadenza == idScadenza)).Count();

                // Both shares stay 0 when no numbered opening installment matches, so the final
                // amount below then equals the full total.
                decimal importoChiusuraClienteFornitoreRate = 0;
                decimal importoChiusuraClienteFornitoreRateVB = 0;

                if (countRateScadenzeApertura != 0)
                {
                    // Each share is rounded in its own currency. For example, TotaleImposta 100
                    // over 3 installments gives 33.33 for installments 1 and 2 in the loop. The
                    // last installment then gets 100 - 33.33 × 2 = 33.34, so the rounding
                    // remainder lands on the last one. Installments are found by NumeroRata 1
                    // through count, which relies on them being numbered consecutively from 1.
                    importoChiusuraClienteFornitoreRate = primaNotaDocumentoEntity.CambioEDI.ValutaDocumento.Arrotonda(primaNotaDocumentoEntity.TotaleImposta / countRateScadenzeApertura);
                    importoChiusuraClienteFornitoreRateVB = primaNotaDocumentoEntity.CambioEDI.ValutaBase.Arrotonda(primaNotaDocumentoEntity.TotaleImpostaVB / countRateScadenzeApertura);
                    
                    for (int nrRata = 1; nrRata < countRateScadenzeApertura; nrRata++)
                    {
                        // Preparo le rate di chiusura e le aggiungo alla lista
                        ChiudiScadenza(primaNotaContabileEntity.ScadenzeChiusura,
                            primaNotaDocumentoEntity.ScadenzeApertura.FirstOrDefault(r => (r.NumeroRata == nrRata) && (r.IdAnagrafica == primaNotaDocumentoEntity.IdAnagrafica) && (r.IdScadenza == idScadenza)),
                            importoChiusuraClienteFornitoreRate,
                            importoChiusuraClienteFornitoreRateVB,
                            TipologiaDocumento.PrimaNotaEDI, -1, idRiga, primaNotaContabileEntity.DataDocumento, primaNotaContabileEntity.Divisa,
                            primaNotaContabileEntity.CambioEDI, ANNOTAZIONE);
                    }
                }

                // The last installment receives the total minus the shares already closed, so the
                // closings always add up exactly to TotaleImposta and TotaleImpostaVB.
                var importoChiusuraClienteFornitoreRataDef = primaNotaDocumentoEntity.TotaleImposta - (importoChiusuraClienteFornitoreRate * (countRateScadenzeApertura - 1));
                var importoChiusuraClienteFornitoreRataVBDef = primaNotaDocumentoEntity.TotaleImpostaVB - (importoChiusuraClienteFornitoreRateVB * (countRateScadenzeApertura - 1));

                // Preparo la rata di chiusura e la aggiungo alla lista
                ChiudiScadenza(primaNotaContabileEntity.ScadenzeChiusura,
                    primaNotaDocumentoEntity.ScadenzeApertura.FirstOrDefault(r => (r.NumeroRata == countRateScadenzeApertura) && (r.IdAnagrafica == primaNotaDocumentoEntity.IdAnagrafica) && (r.IdScadenza == idScadenza)),
                    importoChiusuraClienteFornitoreRataDef,
                    importoChiusuraClienteFornitoreRataVBDef,
                    TipologiaDocumento.PrimaNotaEDI, -1, idRiga, primaNotaContabileEntity.DataDocumento, primaNotaContabileEntity.Divisa,
                    primaNotaContabileEntity.CambioEDI, ANNOTAZIONE);

            }
            else
            {
                // This path uses the sum of the VAT rows rather than TotaleImposta, and closes
                // only the installment numbered 1 for this anagrafica and id.
                importoChiusura = primaNotaDocumentoEntity.RigheIva.Sum(r => r.Imposta);
                importoChiusuraVB = primaNotaDocumentoEntity.RigheIva.Sum(r => r.ImpostaVB);
                
                ChiudiScadenza(primaNotaContabileEntity.ScadenzeChiusura,
                    primaNotaDocumentoEntity.ScadenzeApertura.FirstOrDefault(r => (r.NumeroRata == 1) && (r.IdAnagrafica == primaNotaDocumentoEntity.IdAnagrafica) && (r.IdScadenza == idScadenza)),
                    importoChiusura,
                    importoChiusuraVB,
                    TipologiaDocumento.PrimaNotaEDI, -1, idRiga, primaNotaContabileEntity.DataDocumento, primaNotaContabileEntity.Divisa,
                    primaNotaContabileEntity.CambioEDI, ANNOTAZIONE);
            }
        }

        /// <summary>
        /// Crea una riga di chiusura partendo dalla riga di apertura passata come parametro
        /// </summary>
        /// <param name="rigaApertura">La riga di apertura da cui creare la chiusura</param>
        /// <param name="importoChiusura">L'importo di chiusura</param>
        /// <param name="importoChiusuraVB">L'importo in valuta base di chiusura</param>
        /// <param name="tipoDocumento">Il tipo di documento di chiusura</param>
        /// <param name="idScadenza">L'id scadenza di chiusura</param>
        /// <param name="idRiga">L'id riga di chiusura</param>
        /// <param name="dataDocumento">La data documento di chiusura</param>
        /// <param name="divisa">La divisa di chiusura</param>
        /// <param name="cambioScadenza">Il cambio di chiusura</param>
        /// <param name="annotazioni">L'annotationi di chiusura</param>
        private void ChiudiScadenza(List<RigaScadenza> righeChiusure, RigaScadenza rigaApertura, decimal importoChiusura, decimal importoChiusuraVB,
            TipologiaDocumento tipoDocumento, int idScadenza, int idRiga, DateTime dataDocumento, string divisa, Cambio cambioScadenza, string annotazioni)
        {
            // Whichever side the opening installment holds, the closing takes the other one. An
            // opening with any Dare amount becomes an Avere closing, and anything else becomes a
            // Dare closing. ImportoChiusura and the NoProvv amounts below equal the closing
            // amount.
            RigaScadenza rigaChiusura = rigaApertura.Clone() as RigaScadenza;

            if ((rigaApertura.ImportoDare != 0) || (rigaApertura.ImportoDareVB != 0))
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
            rigaChiusura.ImportoChiusuraNoProvv = rigaChiusura.ImportoChiusura;
            rigaChiusura.ImportoChiusuraNoProvvVB = rigaChiusura.ImportoChiusuraVB;

            // Negating the source row id groups every closing from the same row under one
            // IdScadenza. NumeroRata counts the closings already in the list with that id, so
            // successive calls number them 1, 2, 3. For example, idRiga 57 gives IdScadenza -57,
            // and its first closing gets NumeroRata 1.
            rigaChiusura.IdScadenza = -idRiga;
            rigaChiusura.NumeroRata = (short)(righeChiusure.Count(a => a.IdScadenza == rigaChiusura.IdScadenza) + 1);
            rigaChiusura.TipoRata = TipoRata.Chiusura;
            // LinkApertura and RataApertura point the closing back to the opening installment it
            // settles.
            rigaChiusura.LinkApertura = rigaApertura.IdScadenza;
            rigaChiusura.RataApertura = rigaApertura.NumeroRata;

            // The closing falls due on the document date and is flagged with ImportoModificato set
            // to true. The other modification flags, the insoluto flag and both bank references
            // are cleared.
            rigaChiusura.IdDocumento = 0;
            rigaChiusura.IdRiga = idRiga;
            rigaChiusura.DataScadenza = dataDocumento;
            rigaChiusura.TipoDocumento = tipoDocumento;
            rigaChiusura.Divisa = divisa;
            rigaChiusura.DataModificata = false;
            rigaChiusura.AnnotazioneModificata = false;
            rigaChiusura.ImportoModificato = true;
            rigaChiusura.RataDaInsoluto = false;
            rigaChiusura.DataDocumentoModificata = false;
            rigaChiusura.NumeroDocumentoModificato = false;
            rigaChiusura.BancaCliente = 0;
            rigaChiusura.BancaDitta = 0;
            rigaChiusura.Annotazioni = annotazioni;

            // The opening installment's due date and document type are kept in the Old fields,
            // because the fields above now hold the closing's own values.
            rigaChiusura.OldDataScadenza = rigaApertura.DataScadenza;
            rigaChiusura.OldTipoDocumento = rigaApertura.TipoDocumento;

            // Every Irpef, Inps, Inail and Enasarco amount on the closing is set to zero, whatever
            // the clone held, so the closing carries only the VAT amount.
            rigaChiusura.ImportoIrpef = 0;
            rigaChiusura.ImportoIrpefVB = 0;
            rigaChiusura.ImportoIrpefNetto = 0;
            rigaChiusura.ImportoIrpefNettoVB = 0;

            rigaChiusura.ImportoInps = 0;
            rigaChiusura.ImportoInpsVB = 0;
            rigaChiusura.ImportoInpsNetto = 0;
            rigaChiusura.ImportoInpsNettoVB = 0;

            rigaChiusura.ImportoInail = 0;
            rigaChiusura.ImportoInailVB = 0;
            rigaChiusura.ImportoInailNetto = 0;
            rigaChiusura.ImportoInailNettoVB = 0;

            rigaChiusura.ImportoEnasarco = 0;
            rigaChiusura.ImportoEnasarcoVB = 0;

            rigaChiusura.EnasarcoAzienda = 0;
            rigaChiusura.EnasarcoAziendaVB = 0;
            rigaChiusura.EnasarcoPercipienti = 0;
            rigaChiusura.EnasarcoPercipientiVB = 0;
            rigaChiusura.ImportoEnasarcoPercNetto = 0;
            rigaChiusura.ImportoEnasarcoPercNettoVB = 0;
            rigaChiusura.ImportoEnasarcoNetto = 0;
            rigaChiusura.ImportoEnasarcoNettoVB = 0;
            rigaChiusura.ImportoEnasarcoAzNetto = 0;
            rigaChiusura.ImportoEnasarcoAzNettoVB = 0;
            rigaChiusura.ImportoEnasarco = 0;
            rigaChiusura.ImportoEnasarcoVB = 0;

            // The closing is appended to the list passed in. Because NumeroRata above counts this
            // list, each later call sees the closings added earlier.
            righeChiusure.Add(rigaChiusura);
        }
	}
}
