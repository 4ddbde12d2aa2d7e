/*
 * Builds the accounting lines of a prima nota from a DistinteAnticipiEntity, a batch of
 * anticipated receivables presented to a bank. There is a transitory variant and a definitive
 * variant, and each is split by TipoPresentazione into credit assignment (CessioneCredito) or
 * collection mandate. Both public entry points fill the header first, then add rows through the
 * private builders, then call CalcolaTotali, so every row can use the dates and settings the
 * header set. Client rows close open installments read from the database, and while doing so they
 * accumulate withholding tax in the mDatiPercipienti field and split-payment VAT in a ref total;
 * the callers read both right after the client loop to add the balancing rows. Bank charges,
 * commissions and the transit-account amount become further generic rows whose dare and avere
 * sides balance the entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Scadenziario;

namespace Pellarex.Common
{
    /// <summary>
    /// Pdd utilizzato per preparare i dati per poter creare la registrazione contabile
    /// in base alla presentazione degli effetti e delle ricevute bancarie al mandato di incasso
    /// </summary>
    public class PrimaNotaContabileAnticipiPrepare : DataLayerBase
    {
        #region Constructors
        /// <summary>
        /// Protected, so only this class or a derived one can construct it; itemName is passed
        /// unchanged to DataLayerBase.
        /// </summary>
        protected PrimaNotaContabileAnticipiPrepare(string itemName)
            : base(itemName)
        { }
        #endregion Constructors

        #region Public Methods
        /// <summary>
        /// Aggiorna le informazioni della registrazione contabile temporanea
        /// </summary>
        /// <param name="documentoSorgenteEntity">Oggetto dove si troveranno le informazioni sul documento sorgente per poter registrare la presentazione di effetti e ricevute bancarie in contabilità</param>
        /// <param name="primaNotaContabileEntity">L'oggetto della prima nota contabile dove andremo ad inserire i dati</param>
        public void FillPrimaNotaTransitoria(DistinteAnticipiEntity documentoSorgenteEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            // The header must be filled first, because the row builders pass its
            // DataCompetenzaContabile and DataRegistrazione to GetRigaContabileResult and use its
            // analytic flags for the rows they create.
            PrepareTestaPrimaNotaContabile(documentoSorgenteEntity, primaNotaContabileEntity);
            // Any TipoPresentazione other than CessioneCredito takes the mandate branch. The
            // transitory cessione closes the client installments against the transit account,
            // while the transitory mandate moves the portfolio amount onto the transit account.
            if (documentoSorgenteEntity.TipoPresentazione == TipoPresentazioneAnticipi.CessioneCredito)
            {
                PrepareRigheContabiliCessioneCredito(documentoSorgenteEntity, primaNotaContabileEntity);
            }
            else
            {
                PrepareRigheContabiliMandatoIncasso(documentoSorgenteEntity, primaNotaContabileEntity);
            }
            // Runs after every builder has added its rows, so the totals cover the whole entry,
            // including any withholding and split-payment rows.
            primaNotaContabileEntity.CalcolaTotali();
        }

        /// <summary>
        /// Follows the same sequence as FillPrimaNotaTransitoria, but the definitive builders also
        /// post presentation charges and commissions. When the bank uses a transit account, they
        /// also reverse the amount the presentation entry left on it.
        /// </summary>
        public void FillPrimaNotaDefinitiva(DistinteAnticipiEntity documentoSorgenteEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            PrepareTestaPrimaNotaContabile(documentoSorgenteEntity, primaNotaContabileEntity);
            if (documentoSorgenteEntity.TipoPresentazione == TipoPresentazioneAnticipi.CessioneCredito)
            {
                PrepareRigheContabiliCessioneCreditoDefinitivo(documentoSorgenteEntity, primaNotaContabileEntity);
            }
            else
            {
                PrepareRigheContabiliMandatoIncassoDefinitivo(documentoSorgenteEntity, primaNotaContabileEntity);
            }
            primaNotaContabileEntity.CalcolaTotali();
        }

        #region Cessione Credito
        /// <summary>
        /// Righe contabili
        /// </summary>
        /// <param name="documentoSorgenteEntity">Oggetto dove si troveranno le informazioni sul documento sorgente per poter registrare la presentazione di effetti e ricevute bancarie in contabilità</param>
        /// <param name="primaNotaContabileEntity">L'oggetto della prima nota contabile dove andremo ad inserire i dati</param>
        private void PrepareRigheContabiliCessioneCreditoDefinitivo(DistinteAnticipiEntity documentoSorgenteEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            // Charges are a flat per-batch amount from the bank configuration. The cessione
            // commission is a percentage of TotaleAnticipato rounded in base currency: for
            // example, 10,000.00 at 1.5 gives 150.00. The cast reaches CambioEDI on the
            // PrimaNotaEntity base type.
            decimal spesePresentazione = documentoSorgenteEntity.BancheDittaEDI.SpeseDistintaAnticipi;
            decimal commissioniCessioneCredito = CalcolaPercentualeCommissione(documentoSorgenteEntity.TotaleAnticipato, documentoSorgenteEntity.BancheDittaEDI.PercentualeCommissione, ((PrimaNotaEntity)primaNotaContabileEntity).CambioEDI);

            // With UsaContoTransitorio, the definitive entry creates no client rows and works from
            // the amount found on the transit account. Without it, the client closing rows are
            // built here as in the transitory cessione, but they are balanced on the bank account
            // instead of the transit account.
            if (documentoSorgenteEntity.BancheDittaEDI.UsaContoTransitorio)
            {
                CessioneCreditoDefinitivoContoTransitorio(documentoSorgenteEntity, primaNotaContabileEntity, spesePresentazione, commissioniCessioneCredito);
            }
            else
            {
                CessioneCreditoDefinitivo(documentoSorgenteEntity, primaNotaContabileEntity, spesePresentazione, commissioniCessioneCredito);
            }
        }

        /// <summary>
        /// Movimentazioni definitive di una Cessione Credito senza conto transitorio
        /// </summary>
        /// <param name="documentoSorgenteEntity"></param>
        /// <param name="primaNotaContabileEntity"></param>
        /// <param name="spesePresentazione"></param>
        /// <param name="commissioniCessioneCredito"></param>
        private void CessioneCreditoDefinitivo(DistinteAnticipiEntity documentoSorgenteEntity, PrimaNotaContabileEntity primaNotaContabileEntity, decimal spesePresentazione, decimal commissioniCessioneCredito)
        {
            decimal totaleImpostaSP;
            totaleImpostaSP = default(decimal);
            // idPNChiusura is this batch's IdPrimaNota only when the batch is Stampata with
            // PresentazioneTransitoria, or Chiusa with PresentazioneDefinitiva; in every other
            // case it is -1. CreaRigaCliente hands it to the installment reader as the closing
            // note id.
            var check = (documentoSorgenteEntity.StatoDistinta == StatoDistinteAnticipi.Stampata && documentoSorgenteEntity.PresentazioneTransitoria)
               || (documentoSorgenteEntity.StatoDistinta == StatoDistinteAnticipi.Chiusa && documentoSorgenteEntity.PresentazioneDefinitiva);
            var idPNChiusura = check ? documentoSorgenteEntity.IdPrimaNota : -1;

            // Each batch row adds one client row. totaleImpostaSP is passed by ref and grows with
            // the split-payment VAT of each closed installment, while
            // mDatiPercipienti.TotaleIrpefVB grows or shrinks with withholding. Both checks below
            // therefore depend on this loop having run first.
            foreach (RigaDistintaAnticipi rigaDistinta in documentoSorgenteEntity.RigheDistintaAnticipi)
            {
                CreaRigaCliente(rigaDistinta, primaNotaContabileEntity, idPNChiusura, ref totaleImpostaSP);
            }

            // Ho una riga su un conto di costi per le ritenute, esempio R01. Imposto il piano dei conti delle ritenute,
            // che sarà Cassa o banca perchè trattasi di unutilizzo. 
            if (mDatiPercipienti.TotaleIrpefVB != decimal.Zero)
            {
                // Reached only when the closings left net withholding different from zero.
                // Positive and negative batch rows can cancel out to zero, and in that case no
                // withholding rows are written.
                CreaRigheRitenutaAccontoAttiva(primaNotaContabileEntity);
            }

            if (totaleImpostaSP != decimal.Zero)
            {
                // Adds a dare row for the split-payment VAT on the company VAT account. The same
                // amount is deducted from the counter-entry below, so the entry still balances.
                ImpostaGirocontoSplitPayment(totaleImpostaSP, primaNotaContabileEntity);
            }

            // Creo la riga della contropartita "fittiza" come da sorgente, in dare
            CreaRigaContropartita(documentoSorgenteEntity.TotaleAnticipato, totaleImpostaSP, primaNotaContabileEntity, documentoSorgenteEntity.BancheDittaEDI.CodiceContoContabile);
            // Traced with 5.00 charges and 15.00 commission: the sum is 20.00. Each non-zero part
            // becomes its own dare row, and the sum becomes one avere row on the bank account, so
            // skipping zero parts keeps the sides equal.
            decimal totaleSpese = spesePresentazione + commissioniCessioneCredito;

            if (spesePresentazione != decimal.Zero)
            {
                AggiungiSpese(spesePresentazione, documentoSorgenteEntity.BancheDittaEDI.CodiceContoSpese, primaNotaContabileEntity);
            }

            if (commissioniCessioneCredito != decimal.Zero)
            {
                AggiungiCommissioniBanca(commissioniCessioneCredito, documentoSorgenteEntity.BancheDittaEDI.CodContoCommissioni, primaNotaContabileEntity);
            }

            // Aggiungo la riga sulla contropartita finale per l'importo delle spese presentazione
            if (totaleSpese != decimal.Zero)
            {
                // Avere on the bank account for the combined costs, the other side of the two dare
                // rows just added.
                AggiungiRigaContabile(decimal.Zero, decimal.Zero, totaleSpese, totaleSpese, TipoRigaPrimaNota.RigaGenerica, documentoSorgenteEntity.BancheDittaEDI.CodiceContoContabile, string.Empty, primaNotaContabileEntity);
            }
        }

        /// <summary>
        /// Movimentazioni definitive di una Cessione Credito con conto transitorio
        /// </summary>
        /// <param name="documentoSorgenteEntity"></param>
        /// <param name="primaNotaContabileEntity"></param>
        /// <param name="spesePresentazione"></param>
        /// <param name="commissioniCessioneCredito"></param>
        private void CessioneCreditoDefinitivoContoTransitorio(DistinteAnticipiEntity documentoSorgenteEntity, PrimaNotaContabileEntity primaNotaContabileEntity, decimal spesePresentazione, decimal commissioniCessioneCredito)
        {
            // Aggiungo la riga sulla contropartita di storno di chiusura del conto transitorio
            decimal importoTransitorioAnticipo = GetImportoContoTransitorio(documentoSorgenteEntity.IdPrimaNota, documentoSorgenteEntity.BancheDittaEDI.CodContoTransitorio);
            // Avere on the transit account for the ImportoDareVB the presentation entry holds
            // there, which brings that account back to zero. With no IdPrimaNota on the batch the
            // amount is zero, and a zero row is still written.
            AggiungiRigaContabile(decimal.Zero, decimal.Zero, importoTransitorioAnticipo, importoTransitorioAnticipo, TipoRigaPrimaNota.RigaGenerica, documentoSorgenteEntity.BancheDittaEDI.CodContoTransitorio, string.Empty, primaNotaContabileEntity);

            decimal totaleSpese = spesePresentazione + commissioniCessioneCredito;

            if (spesePresentazione != decimal.Zero)
            {
                AggiungiSpese(spesePresentazione, documentoSorgenteEntity.BancheDittaEDI.CodiceContoSpese, primaNotaContabileEntity);
            }

            if (commissioniCessioneCredito != decimal.Zero)
            {
                AggiungiCommissioniBanca(commissioniCessioneCredito, documentoSorgenteEntity.BancheDittaEDI.CodContoCommissioni, primaNotaContabileEntity);
            }

            // Aggiungo la riga sulla contropartita finale per l'importo in avere oppure dare differenza tra il conto transitorio di chiusura di apertura anticipo e le spese
            decimal importoDareAvere = (importoTransitorioAnticipo - totaleSpese);
            // Traced with a transit amount of 1,000.00, charges of 5.00 and commission of 15.00:
            // avere 1,000.00 on the transit account, dare 5.00 and 15.00, then dare 980.00 on the
            // bank. Both sides total 1,000.00.
            AggiungiRigaContabile(importoDareAvere, importoDareAvere, decimal.Zero, decimal.Zero, TipoRigaPrimaNota.RigaGenerica, documentoSorgenteEntity.BancheDittaEDI.CodiceContoContabile, string.Empty, primaNotaContabileEntity);
        }
        #endregion Cessione Credito

        #region Mandato d'incasso
        /// <summary>
        /// Movimenti definitivi per un mandato di incasso
        /// </summary>
        /// <param name="documentoSorgenteEntity"></param>
        /// <param name="primaNotaContabileEntity"></param>
        private void PrepareRigheContabiliMandatoIncassoDefinitivo(DistinteAnticipiEntity documentoSorgenteEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            decimal spesePresentazione = documentoSorgenteEntity.BancheDittaEDI.SpeseDistintaAnticipi;
            // The mandate commission is charged per item: CommissioniMandato times the number of
            // batch rows whose Segno compares greater than zero. For example, 2.50 × 4 = 10.00.
            // Rows with another sign add nothing.
            decimal commissioniMandato = documentoSorgenteEntity.BancheDittaEDI.CommissioniMandato
                * documentoSorgenteEntity.RigheDistintaAnticipi.Where(a => a.Segno > 0).Count();

            // As for the cessione, UsaContoTransitorio decides between reversing the transit
            // account and moving the portfolio directly to the bank.
            if (documentoSorgenteEntity.BancheDittaEDI.UsaContoTransitorio)
            {
                MandatoIncassoDefinitivoContoTransitorio(documentoSorgenteEntity, primaNotaContabileEntity, spesePresentazione, commissioniMandato);
            }
            else
            {
                MandatoIncassoDefinitivo(documentoSorgenteEntity, primaNotaContabileEntity, spesePresentazione, commissioniMandato);
            }
        }

        /// <summary>
        /// Movimentazioni definitive di un mandato di incasso senza conto transitorio
        /// </summary>
        /// <param name="documentoSorgenteEntity"></param>
        /// <param name="primaNotaContabileEntity"></param>
        /// <param name="spesePresentazione"></param>
        /// <param name="commissioniMandato"></param>
        private void MandatoIncassoDefinitivo(DistinteAnticipiEntity documentoSorgenteEntity, PrimaNotaContabileEntity primaNotaContabileEntity, decimal spesePresentazione, decimal commissioniMandato)
        {
            // The portfolio account's GeneraScadenze flag chooses the shape of the rows: one row
            // per batch row, each with its own opening installment, or a single avere row for
            // TotaleAnticipato.
            PianoDeiConti currentConto = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, documentoSorgenteEntity.BancheDittaEDI.CodiceContoPortafoglio);

            // Movimento finale di chiusura del conto transito anticipi
            if (currentConto.GeneraScadenze)
            {
                foreach (RigaDistintaAnticipi rigaDistinta in documentoSorgenteEntity.RigheDistintaAnticipi)
                {
                    // Each batch row becomes an avere (or dare, for the other sign) row on the
                    // portfolio account carrying a new installment. The account's TipoAnagrafica
                    // decides whether the client is attached.
                    CreaRigaClienteApertura(rigaDistinta, primaNotaContabileEntity, documentoSorgenteEntity.BancaDitta, currentConto.TipoAnagrafica);
                }
            }
            else
            {
                AggiungiRigaContabile(decimal.Zero, decimal.Zero, documentoSorgenteEntity.TotaleAnticipato, documentoSorgenteEntity.TotaleAnticipato, TipoRigaPrimaNota.RigaGenerica, documentoSorgenteEntity.BancheDittaEDI.CodiceContoPortafoglio, string.Empty, primaNotaContabileEntity);
            }

            // Dare on the bank's CodiceContoContabile for TotaleAnticipato, the other side of the
            // portfolio rows written above.
            AggiungiRigaContabile(documentoSorgenteEntity.TotaleAnticipato, documentoSorgenteEntity.TotaleAnticipato, decimal.Zero, decimal.Zero, TipoRigaPrimaNota.RigaGenerica, documentoSorgenteEntity.BancheDittaEDI.CodiceContoContabile, string.Empty, primaNotaContabileEntity);

            decimal totaleSpese = spesePresentazione + commissioniMandato;

            if (spesePresentazione != decimal.Zero)
            {
                AggiungiSpese(spesePresentazione, documentoSorgenteEntity.BancheDittaEDI.CodiceContoSpese, primaNotaContabileEntity);
            }

            if (commissioniMandato != decimal.Zero)
            {
                AggiungiCommissioniBanca(commissioniMandato, documentoSorgenteEntity.BancheDittaEDI.CodiceContoSpese, primaNotaContabileEntity);
            }

            // Aggiungo la riga sulla contropartita finale per l'importo delle spese presentazione
            if (totaleSpese != decimal.Zero)
            {
                // Avere on the bank for charges plus commission: for example, 5.00 + 10.00 gives
                // 15.00 against the two dare rows above.
                AggiungiRigaContabile(decimal.Zero, decimal.Zero, totaleSpese, totaleSpese, TipoRigaPrimaNota.RigaGenerica, documentoSorgenteEntity.BancheDittaEDI.CodiceContoContabile, string.Empty, primaNotaContabileEntity);
            }
        }

        /// <summary>
        /// Movimentazioni definitive di un mandato di incasso con conto transitorio
        /// </summary>
        /// <param name="documentoSorgenteEntity"></param>
        /// <param name="primaNotaContabileEntity"></param>
        /// <param name="spesePresentazione"></param>
        /// <param name="commissioniMandato"></param>
        private void MandatoIncassoDefinitivoContoTransitorio(DistinteAnticipiEntity documentoSorgenteEntity, PrimaNotaContabileEntity primaNotaContabileEntity, decimal spesePresentazione, decimal commissioniMandato)
        {
            // Aggiungo la riga sulla contropartita di storno di chiusura del conto transitorio
            decimal importoTransitorioAnticipo = GetImportoContoTransitorio(documentoSorgenteEntity.IdPrimaNota, documentoSorgenteEntity.BancheDittaEDI.CodContoTransitorio);
            // Moves the transit amount to the bank as an equal avere/dare pair. The amount is read
            // from the presentation entry's transit-account row, and it is zero when the batch has
            // no IdPrimaNota.
            AggiungiRigaContabile(decimal.Zero, decimal.Zero, importoTransitorioAnticipo, importoTransitorioAnticipo, TipoRigaPrimaNota.RigaGenerica, documentoSorgenteEntity.BancheDittaEDI.CodContoTransitorio, string.Empty, primaNotaContabileEntity);
            AggiungiRigaContabile(importoTransitorioAnticipo, importoTransitorioAnticipo, decimal.Zero, decimal.Zero, TipoRigaPrimaNota.RigaGenerica, documentoSorgenteEntity.BancheDittaEDI.CodiceContoContabile, string.Empty, primaNotaContabileEntity);

            decimal totaleSpese = spesePresentazione + commissioniMandato;

            // Aggiungo le spese in avere
            if (spesePresentazione != decimal.Zero)
            {
                // Costs go in dare and their sum in avere on the bank, so the bank nets the
                // transit amount minus costs: for example, 1,000.00 - 10.00 = 990.00.
                AggiungiSpese(spesePresentazione, documentoSorgenteEntity.BancheDittaEDI.CodiceContoSpese, primaNotaContabileEntity);
            }

            if (commissioniMandato != decimal.Zero)
            {
                AggiungiCommissioniBanca(commissioniMandato, documentoSorgenteEntity.BancheDittaEDI.CodiceContoSpese, primaNotaContabileEntity);
            }

            if (totaleSpese != decimal.Zero)
            {
                AggiungiRigaContabile(decimal.Zero, decimal.Zero, totaleSpese, totaleSpese, TipoRigaPrimaNota.RigaGenerica, documentoSorgenteEntity.BancheDittaEDI.CodiceContoContabile, string.Empty, primaNotaContabileEntity);
            }
        }
        #endregion Mandato d'incasso


        #endregion Public Methods
        #region Private Methods
        /// <summary>
        /// Aggiunge la riga di chiusura agli anticipi.
        /// </summary>
        private void CreaRigaClienteApertura(RigaDistintaAnticipi rigaDistinta, PrimaNotaContabileEntity primaNotaContabileEntity, int idBancaDitta, TipoAnagraficaOperativa tipoAnagrafica)
        {
            // The row is added to the collection right after CreateRow and filled afterwards.
            // AggiungiRigaContabile uses the opposite order and adds the row only at the end.
            PrimaNotaRigaContabile primaNotaRiga = (PrimaNotaRigaContabile)primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(primaNotaRiga);
            primaNotaRiga.TipoRiga = TipoRigaPrimaNota.RigaGenerica;
            primaNotaRiga.IdPrimaNota = primaNotaContabileEntity.IdPrimaNota;
            
            // Looked up only to copy its IdAnagrafica into the installment built below.
            AnagraficaOperativa anagraficaCliente = AlbeTorCommon.GetAnagraficaOperativa(this.AlbeTor, TipoAnagraficaOperativa.Cliente, rigaDistinta.IdAnagrafica);
            BancaDitta currentBanca = AlbeTorCommon.GetBancheDitta(this.AlbeTor, idBancaDitta);
            // The bank is read again by idBancaDitta, and its portfolio account is resolved.
            // Account code, balance-sheet section, allocation model and DataBlocco all come from
            // these two records.
            PianoDeiConti currentConto = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, currentBanca.CodiceContoPortafoglio);

            primaNotaRiga.CodiceConto = currentBanca.CodiceContoPortafoglio;
            primaNotaRiga.SetInfoAnalitica(currentConto, primaNotaContabileEntity.GeneraMovimentoCommessa, primaNotaContabileEntity.GeneraMovimentoCentroDiCosto);
            primaNotaRiga.SezioneBilancio = currentBanca.ContoPortafoglioSezioneBilancio;
            primaNotaRiga.CodModelloRiparto = currentBanca.ContoPortafoglioModelloRiparto;

            primaNotaRiga.TipoAnagrafica = tipoAnagrafica;
            // When the portfolio account has TipoAnagrafica Nessuna, the row carries no subject,
            // so IdAnagrafica is 0 instead of the client.
            primaNotaRiga.IdAnagrafica = tipoAnagrafica == TipoAnagraficaOperativa.Nessuna ? 0 : rigaDistinta.IdAnagrafica;
            primaNotaRiga.Partita = rigaDistinta.Partita;
            primaNotaRiga.CodiceDivisa = CurrentUserContext.DivisaBase(UserContext.Current);
            primaNotaRiga.GeneraScadenze = true;
            primaNotaRiga.DataBlocco = currentConto.DataBlocco;

            // A positive batch row goes to avere for ImportoAnticipato; any other sign goes to
            // dare for the negated amount, so -250.00 gives dare 250.00. The installment below
            // copies these values, so this step must come first.
            if (rigaDistinta.Segno == Segno.Positivo)
            {
                primaNotaRiga.ImportoAvere = rigaDistinta.ImportoAnticipato;
                primaNotaRiga.ImportoAvereVB = rigaDistinta.ImportoAnticipato;
            }
            else
            {
                primaNotaRiga.ImportoDare = -rigaDistinta.ImportoAnticipato;
                primaNotaRiga.ImportoDareVB = -rigaDistinta.ImportoAnticipato;
            }

            primaNotaRiga.TipoScadenzaCollegata = TipoRata.RataPrimaNota;

            // A new opening installment, flagged Added, that the method attaches to
            // ScadenzeApertura at the end.
            RigaScadenza scadenza = new RigaScadenza();
            scadenza.State = EntityState.Added;
            scadenza.TipoRata = TipoRata.RataPrimaNota;

            // Cerco la tipologia pagamento anticipi in base alla banca,
            // se non ho nessuna tipologia pagamento sulla banca cerco quella sulla tabella Configurazione
            ParametriAziendaContabili parametriAzienda = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            // The payment type comes from the bank's IdTipologiaPagamentoAnticipi, else from the
            // company's TipologiaPagamentoManuale, else the fixed value 5. A zero counts as unset
            // at both steps.
            if (currentBanca.IdTipologiaPagamentoAnticipi != 0)
            {
                scadenza.TipologiaPagamento = currentBanca.IdTipologiaPagamentoAnticipi;
            }
            else if (parametriAzienda.TipologiaPagamentoManuale != 0)
            {
                scadenza.TipologiaPagamento = parametriAzienda.TipologiaPagamentoManuale;
            }
            else
            {
                scadenza.TipologiaPagamento = 5;
            }

            scadenza.DataModificata = false;
            scadenza.AnnotazioneModificata = false;
            scadenza.ImportoModificato = false;
            scadenza.DataDocumentoModificata = false;
            scadenza.NumeroDocumentoModificato = false;

            scadenza.BancaDitta = idBancaDitta;
            // IdScadenza is the row's IdRiga negated, so row 7 gives -7. The last line of the
            // method sets the same value on the row's IdScadenza, which pairs the row with this
            // installment.
            scadenza.IdScadenza = -1 * primaNotaRiga.IdRiga;
            scadenza.IdRiga = primaNotaRiga.IdRiga;
            scadenza.NumeroRata = 1;
            scadenza.TipoDocumento = TipologiaDocumento.AperturaAnticiporetta;
            scadenza.IdDocumento = primaNotaRiga.IdPrimaNota;
            // Both the document date and the due date are the batch row's DataEstinzione.
            // NumeroRata is 1 because each row opens exactly one installment.
            scadenza.DataDocumento = rigaDistinta.DataEstinzione;
            scadenza.DataScadenza = rigaDistinta.DataEstinzione;
            scadenza.IdDistinta = 0;
            scadenza.Partita = rigaDistinta.Partita;
            scadenza.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            scadenza.ImportoDare = primaNotaRiga.ImportoDare;
            scadenza.ImportoDareVB = primaNotaRiga.ImportoDareVB;
            scadenza.ImportoAvere = primaNotaRiga.ImportoAvere;
            scadenza.ImportoAvereVB = primaNotaRiga.ImportoAvereVB;
            scadenza.IdAnagrafica = tipoAnagrafica == TipoAnagraficaOperativa.Nessuna ? 0 : anagraficaCliente.IdAnagrafica;
            scadenza.TipoAnagrafica = tipoAnagrafica;

            primaNotaContabileEntity.ScadenzeApertura.Add(scadenza);
            primaNotaRiga.IdScadenza = -1 * primaNotaRiga.IdRiga;
        }
        #endregion

        /// <summary>
        /// Prepara la testata contabile
        /// </summary>
        /// <param name="distintaAnticipiEntity"></param>
        /// <param name="primaNotaContabileEntity"></param>
        private void PrepareTestaPrimaNotaContabile(DistinteAnticipiEntity distintaAnticipiEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            // Causale presentazione per ricevuta bancaria
            primaNotaContabileEntity.CausaleContabile = distintaAnticipiEntity.CausaleRegistrazioni;

            // Data Distinta
            primaNotaContabileEntity.DataRegistrazione = distintaAnticipiEntity.AltriDatiPrimaNotaCollegata.DataRegistrazione;
            primaNotaContabileEntity.DataDocumento = distintaAnticipiEntity.AltriDatiPrimaNotaCollegata.DataDocumento;
            // These dates are used below to resolve the registration and accounting exercises.
            // Every row builder passes them to GetRigaContabileResult.
            primaNotaContabileEntity.DataCompetenzaContabile = distintaAnticipiEntity.AltriDatiPrimaNotaCollegata.DataCompetenza;

            // Fixing 1 and the base currency make the entry a base-currency one. This matches the
            // builders, which write the same figure into the document and VB amount fields.
            primaNotaContabileEntity.Fixing = 1;
            primaNotaContabileEntity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);

            primaNotaContabileEntity.Commento = distintaAnticipiEntity.AltriDatiPrimaNotaCollegata.Commento;

            primaNotaContabileEntity.Proprieta = distintaAnticipiEntity.AltriDatiPrimaNotaCollegata.Proprieta;
            primaNotaContabileEntity.SezionaleIva = distintaAnticipiEntity.SezionaleRegistrazioni;

            // Numerazione della prima nota = per le prime note contabili la numerazione è una sola.
            NumerazioneDocumento documento = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, TipologiaDocumento.AperturaAnticiporetta, primaNotaContabileEntity.DataRegistrazione, TipoFamigliaDocumento.Contabile, TipoRegistro.Entrambi, primaNotaContabileEntity.CodiceNumerazione);

            // The protocol takes the numbering's UltimoNumero unless the entity is in Copy state,
            // in which case the existing protocol is kept. Riferimento is set in both cases.
            if (primaNotaContabileEntity.EntityState != CardEntityState.Copy)
            {
                primaNotaContabileEntity.Protocollo = documento.UltimoNumero;
            }
            primaNotaContabileEntity.Riferimento = documento.Riferimento;
            primaNotaContabileEntity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, distintaAnticipiEntity.AltriDatiPrimaNotaCollegata.Proprieta), true);

            // Analytic defaults are applied only when the Analitica module is licensed.
            // CodCausaleCommessa comes from the entity's own Impostazioni.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                primaNotaContabileEntity.CodCausaleCommessa = primaNotaContabileEntity.Impostazioni.CodCausaleCommessa;
                primaNotaContabileEntity.SetDatiDefaultAnalitica();
            }

            // The causale and the two exercises are resolved from values assigned above, so these
            // calls must follow those assignments. Registration date and competence date may fall
            // in different exercises.
            primaNotaContabileEntity.SetCausale(AlbeTorCommon.GetCausaliContabili(this.AlbeTor, primaNotaContabileEntity.CausaleContabile), true);
            primaNotaContabileEntity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(this.AlbeTor, primaNotaContabileEntity.DataRegistrazione));
            primaNotaContabileEntity.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(this.AlbeTor, primaNotaContabileEntity.DataCompetenzaContabile));

            // Company accounting parameters and the exchange rate are loaded last, after the
            // causale and exercises are set.
            primaNotaContabileEntity.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor));
            primaNotaContabileEntity.SetCambio(AlbeTorCommon.GetCambio(this.AlbeTor));

            // Campi specifici di una prima nota contabile
            primaNotaContabileEntity.ScadenzeManuali = true;
        }

        #region Cessione Credito
        /// <summary>
        /// Righe contabili
        /// </summary>
        /// <param name="documentoSorgenteEntity">Oggetto dove si troveranno le informazioni sul documento sorgente per poter registrare la presentazione di effetti e ricevute bancarie in contabilità</param>
        /// <param name="primaNotaContabileEntity">L'oggetto della prima nota contabile dove andremo ad inserire i dati</param>
        private void PrepareRigheContabiliCessioneCredito(DistinteAnticipiEntity documentoSorgenteEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            decimal totaleImpostaSP;
            totaleImpostaSP = default(decimal);
            // Same rule as in the definitive cessione: the batch's IdPrimaNota is used as closing
            // note id only for Stampata plus PresentazioneTransitoria or Chiusa plus
            // PresentazioneDefinitiva, and -1 otherwise.
            var check = (documentoSorgenteEntity.StatoDistinta == StatoDistinteAnticipi.Stampata && documentoSorgenteEntity.PresentazioneTransitoria)
                || (documentoSorgenteEntity.StatoDistinta == StatoDistinteAnticipi.Chiusa && documentoSorgenteEntity.PresentazioneDefinitiva);
            var idPNChiusura = check ? documentoSorgenteEntity.IdPrimaNota : -1;

            foreach (RigaDistintaAnticipi rigaDistinta in documentoSorgenteEntity.RigheDistintaAnticipi)
            {
                // One client row per batch row, accumulating split-payment VAT and withholding for
                // the checks below. The counter-entry then goes in dare on CodContoTransitorio,
                // leaving the amount there for the definitive entry to reverse.
                CreaRigaCliente(rigaDistinta, primaNotaContabileEntity, idPNChiusura, ref totaleImpostaSP);
            }

            // Ho una riga su un conto di costi per le ritenute, esempio R01. Imposto il piano dei conti delle ritenute,
            // che sarà Cassa o banca perchè trattasi di unutilizzo. 
            if (mDatiPercipienti.TotaleIrpefVB != decimal.Zero)
            {
                CreaRigheRitenutaAccontoAttiva(primaNotaContabileEntity);
            }

            if (totaleImpostaSP != decimal.Zero)
            {
                // Split-payment VAT is booked in dare here and subtracted from the transit
                // counter-entry, so the client rows are still matched in total.
                ImpostaGirocontoSplitPayment(totaleImpostaSP, primaNotaContabileEntity);
            }

            // Creo la riga della contropartita "fittiza" come da sorgente, in dare
            CreaRigaContropartita(documentoSorgenteEntity.TotaleAnticipato, totaleImpostaSP, primaNotaContabileEntity, documentoSorgenteEntity.BancheDittaEDI.CodContoTransitorio);
        }
        /// <summary>
        /// Imposta le righe per il giroconto split payment
        /// </summary>
        /// <param name="totaleImpostaSP"></param>
        /// <param name="primaNota"></param>
        private void ImpostaGirocontoSplitPayment(decimal totaleImpostaSP, PrimaNotaContabileEntity primaNota)
        {
            // Passes the VAT as dare and zero as avere.
            AggiungiRigaSplitPayment(totaleImpostaSP, 0, primaNota);
        }

        /// <summary>
        /// Crea la riga della reversale Iva
        /// </summary>
        /// <param name="importoDare"></param>
        /// <param name="importoAvere"></param>        
        private void AggiungiRigaSplitPayment(decimal importoDare, decimal importoAvere, PrimaNotaContabileEntity primaNota)
        {
            // The account code stays empty when the company parameters are not valid. Otherwise it
            // is ContoIvaSplitPayment, falling back to ContoIvaDebito when that is blank.
            string codiceConto = string.Empty;
            ParametriAziendaContabili parametriAziendaContabili = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            if (parametriAziendaContabili.IsValid)
            {
                codiceConto = string.IsNullOrWhiteSpace(parametriAziendaContabili.ContoIvaSplitPayment) ? parametriAziendaContabili.ContoIvaDebito : parametriAziendaContabili.ContoIvaSplitPayment;
            }

            PrimaNotaRigaContabile primaNotaRiga = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(primaNotaRiga);

            // IdPrimaNota is copied only for an entry that already has a positive id; a new entry
            // leaves the row's default value.
            if (primaNota.IdPrimaNota > 0)
            {
                primaNotaRiga.IdPrimaNota = primaNota.IdPrimaNota;
            }

            primaNotaRiga.TipoRiga = TipoRigaPrimaNota.RigaGenerica;
            primaNotaRiga.IdAnagrafica = 0;
            primaNotaRiga.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            primaNotaRiga.CodiceConto = codiceConto;
            primaNotaRiga.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor, primaNotaRiga.CodiceConto, primaNotaRiga.TipoAnagrafica, primaNotaRiga.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
            primaNotaRiga.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, codiceConto), primaNota.GeneraMovimentoCommessa, primaNota.GeneraMovimentoCentroDiCosto);

            // Amounts are rounded to base-currency precision, and the same rounded value goes into
            // the document and VB fields.
            primaNotaRiga.ImportoDare = primaNota.CambioEDI.ValutaBase.Arrotonda(importoDare);
            primaNotaRiga.ImportoDareVB = primaNota.CambioEDI.ValutaBase.Arrotonda(importoDare);
            primaNotaRiga.ImportoAvere = primaNota.CambioEDI.ValutaBase.Arrotonda(importoAvere);
            primaNotaRiga.ImportoAvereVB = primaNota.CambioEDI.ValutaBase.Arrotonda(importoAvere);
            primaNotaRiga.Commento = new TextItem("Giroconto automatico per Split Payment", -1).ToString();
        }

        /// <summary>
        /// Crea la riga di contropartita
        /// </summary>
        /// <param name="totaleImportoRigaCliente"></param>
        /// <param name="totaleImpostaSP"></param>
        /// <param name="primaNotaContabileEntity"></param>
        private void CreaRigaContropartita(decimal totaleImportoRigaCliente, decimal totaleImpostaSP, PrimaNotaContabileEntity primaNotaContabileEntity, string codConto)
        {
            // Traced: 1,220.00 of client rows with 220.00 of split-payment VAT gives a dare of
            // 1,000.00, which together with the 220.00 VAT dare equals the clients' avere.
            var importoContropartita = totaleImportoRigaCliente - totaleImpostaSP;

            AggiungiRigaContabile(importoContropartita, importoContropartita, decimal.Zero, decimal.Zero, TipoRigaPrimaNota.RigaGenerica, codConto, string.Empty, primaNotaContabileEntity);
        }
        #endregion Cessione Credito

        #region Mandato d'incasso
        /// <summary>
        /// Movimentazioni di un mandato d'incasso
        /// </summary>
        /// <param name="documentoSorgenteEntity"></param>
        /// <param name="primaNotaContabileEntity"></param>
        private void PrepareRigheContabiliMandatoIncasso(DistinteAnticipiEntity documentoSorgenteEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            // Movimento finale di apertura del conto transito anticipi
            var currentConto = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, documentoSorgenteEntity.BancheDittaEDI.CodiceContoPortafoglio);
            // With GeneraScadenze, each batch row gets its own portfolio row and installment.
            // Otherwise one avere row for TotaleAnticipato is written on the portfolio account.
            if (currentConto.GeneraScadenze)
            {
                foreach (RigaDistintaAnticipi rigaDistinta in documentoSorgenteEntity.RigheDistintaAnticipi)
                {
                    CreaRigaClienteApertura(rigaDistinta, primaNotaContabileEntity, documentoSorgenteEntity.BancaDitta, currentConto.TipoAnagrafica);
                }
            }
            else
            {
                AggiungiRigaContabile(decimal.Zero, decimal.Zero, documentoSorgenteEntity.TotaleAnticipato, documentoSorgenteEntity.TotaleAnticipato, TipoRigaPrimaNota.RigaGenerica, documentoSorgenteEntity.BancheDittaEDI.CodiceContoPortafoglio, string.Empty, primaNotaContabileEntity);
            }

            // Dare on the transit account for TotaleAnticipato. The definitive builders later read
            // ImportoDareVB from the row on this account in the note identified by the batch's
            // IdPrimaNota.
            AggiungiRigaContabile(documentoSorgenteEntity.TotaleAnticipato, documentoSorgenteEntity.TotaleAnticipato, decimal.Zero, decimal.Zero, TipoRigaPrimaNota.RigaGenerica, documentoSorgenteEntity.BancheDittaEDI.CodContoTransitorio, string.Empty, primaNotaContabileEntity);
        }
        #endregion Mandato d'incasso

        /// <summary>
        /// Placed in a client row's IdScadenza to mark that its installment id is not assigned yet.
        /// </summary>
        private const int ID_SCADENZA_DA_IMPOSTARE = -1;
        /// <summary>
        /// Withholding accumulator for this instance. CreaScadenzaChiusura adds to or subtracts
        /// from TotaleIrpefVB, and the cessione builders read it after the client loop to decide on
        /// and size the withholding rows.
        /// </summary>
        private DatiPercipienti mDatiPercipienti = new DatiPercipienti();

        #region Metodi di utilità
        /// <summary>
        /// Calcola la percentuale di Commissione sul transitorio anticipo
        /// </summary>
        /// <param name="importoTransitorioAnticipo"></param>
        /// <param name="percentualeCommissione"></param>
        /// <param name="cambioEDI"></param>
        /// <returns></returns>
        private decimal CalcolaPercentualeCommissione(decimal importoTransitorioAnticipo, decimal percentualeCommissione, Cambio cambioEDI)
        {
            // Rounded with the base currency's rule: 10,000.00 × 1.5 / 100 = 150.00. A percentage
            // of zero gives zero, and the callers then skip the commission row.
            return cambioEDI.ValutaBase.Arrotonda(importoTransitorioAnticipo * percentualeCommissione / 100);
        }

        /// <summary>
        /// Aggiunge commissioni banca
        /// </summary>
        /// <param name="importoCommissione"></param>
        /// <param name="codContoCommissioni"></param>
        /// <param name="primaNotaContabileEntity"></param>
        private void AggiungiCommissioniBanca(decimal importoCommissione, string codContoCommissioni, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            // Dare on the given account with a fixed caption; the caller adds the matching avere.
            AggiungiRigaContabile(importoCommissione, importoCommissione, decimal.Zero, decimal.Zero, TipoRigaPrimaNota.RigaGenerica, codContoCommissioni, new TextItem("Commissioni Anticipo", -1).ToString(), primaNotaContabileEntity);
        }

        /// <summary>
        /// Aggiunge le spese
        /// </summary>
        /// <param name="spesePresentazione"></param>
        /// <param name="codContoSpese"></param>
        /// <param name="primaNotaContabileEntity"></param>
        private void AggiungiSpese(decimal spesePresentazione, string codContoSpese, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            // Dare for the presentation charges on the given account; the caller balances it with
            // an avere on the bank.
            AggiungiRigaContabile(spesePresentazione, spesePresentazione, decimal.Zero, decimal.Zero, TipoRigaPrimaNota.RigaGenerica, codContoSpese, new TextItem("Spese presentazione", -1).ToString(), primaNotaContabileEntity);
        }

        /// <summary>
        /// Aggiunge una riga contabile senza anagrafica sul conto indicato
        /// </summary>
        /// <param name="importoDare"></param>
        /// <param name="importoDareVB"></param>
        /// <param name="importoAvere"></param>
        /// <param name="importoAvereVB"></param>
        /// <param name="tipoRiga"></param>
        /// <param name="conto"></param>
        /// <param name="commento"></param>
        /// <param name="primaNotaContabileEntity"></param>
        private void AggiungiRigaContabile(decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB, TipoRigaPrimaNota tipoRiga, string conto, string commento, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            // Builds a generic row with no subject. The row is filled completely and added to the
            // collection only at the end; DataBlocco comes from the chart-of-accounts entry for
            // the same code.
            PrimaNotaRigaContabile primaNotaRiga = (PrimaNotaRigaContabile)primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            PianoDeiConti pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, conto);

            primaNotaRiga.TipoRiga = tipoRiga;
            primaNotaRiga.IdAnagrafica = 0;
            primaNotaRiga.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            primaNotaRiga.CodiceConto = conto;
            primaNotaRiga.SetInfoAnalitica(pianoDeiConti, primaNotaContabileEntity.GeneraMovimentoCommessa, primaNotaContabileEntity.GeneraMovimentoCentroDiCosto);

            primaNotaRiga.ImportoDare = importoDare;
            primaNotaRiga.ImportoDareVB = importoDareVB;
            primaNotaRiga.ImportoAvere = importoAvere;
            primaNotaRiga.ImportoAvereVB = importoAvereVB;
            primaNotaRiga.DataBlocco = pianoDeiConti.DataBlocco;

            // A blank or whitespace comment leaves the row's default comment in place.
            if (!string.IsNullOrWhiteSpace(commento))
            {
                primaNotaRiga.Commento = commento;
            }

            if (primaNotaContabileEntity.IdPrimaNota > 0)
            {
                primaNotaRiga.IdPrimaNota = primaNotaContabileEntity.IdPrimaNota;
            }

            // GetRigaContabileResult is called only for a non-null account code.
            if (primaNotaRiga.CodiceConto != null)
            {
                primaNotaRiga.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor, primaNotaRiga.CodiceConto, primaNotaRiga.TipoAnagrafica, primaNotaRiga.IdAnagrafica, primaNotaContabileEntity.DataCompetenzaContabile, primaNotaContabileEntity.DataRegistrazione));
            }

            primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(primaNotaRiga);
        }

        /// <summary>
        /// Legge l'importo del conto transitorio
        /// </summary>
        /// <param name="idPNPresentazione"></param>
        /// <param name="contoTransitorio"></param>
        /// <returns></returns>
        private decimal GetImportoContoTransitorio(int idPNPresentazione, string contoTransitorio)
        {
            // Reads ImportoDareVB of the row on the given account in the presentation note. Single
            // quotes in the account code are doubled so the code fits inside the quoted SQL
            // literal.
            DataDB dataDB = DataDBFactory.DBCreate();
            var sqlSelectRigaTransitorioAnticipo = string.Format(@"SELECT ImportoDareVB 
                        FROM COGPrimeNoteRCont 
                        WHERE IdPrimaNota = {0} and CodConto = '{1}'", idPNPresentazione, contoTransitorio?.Replace("'", "''"));

            // An id of 0 returns zero without running the query.
            if (idPNPresentazione != 0)
            {
                return dataDB.ExecuteScalar<decimal>(sqlSelectRigaTransitorioAnticipo, (DataParameters)null);
            }
            else
            {
                return decimal.Zero;
            }
        }

        /// <summary>
        /// Crea la riga cliente
        /// </summary>
        /// <param name="rigaDistinta"></param>
        /// <param name="primaNotaContabileEntity"></param>
        /// <param name="idPNChiusura"></param>
        /// <param name="totaleImpostaSP"></param>
        private void CreaRigaCliente(RigaDistintaAnticipi rigaDistinta, PrimaNotaContabileEntity primaNotaContabileEntity, int idPNChiusura, ref decimal totaleImpostaSP)
        {
            // The row is added before it is filled, like the other row builders except
            // AggiungiRigaContabile.
            PrimaNotaRigaContabile primaNotaRiga = (PrimaNotaRigaContabile)primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(primaNotaRiga);

            if (primaNotaContabileEntity.IdPrimaNota > 0)
            {
                primaNotaRiga.IdPrimaNota = primaNotaContabileEntity.IdPrimaNota;
            }
            primaNotaRiga.TipoRiga = TipoRigaPrimaNota.RigaGenerica;
            AnagraficaOperativa anagraficaCliente = AlbeTorCommon.GetAnagraficaOperativa(this.AlbeTor, TipoAnagraficaOperativa.Cliente, rigaDistinta.IdAnagrafica);
            primaNotaRiga.TipoAnagrafica = TipoAnagraficaOperativa.Cliente;
            primaNotaRiga.IdAnagrafica = rigaDistinta.IdAnagrafica;

            // mi serve per ora il costo dell'anticipo sui clienti
            primaNotaRiga.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor, primaNotaRiga.CodiceConto, primaNotaRiga.TipoAnagrafica, primaNotaRiga.IdAnagrafica, primaNotaContabileEntity.DataCompetenzaContabile, primaNotaContabileEntity.DataRegistrazione));
            // Balance-sheet section and allocation model come from the client record, whichever
            // account is chosen below.
            primaNotaRiga.SezioneBilancio = anagraficaCliente.SezioneBilancio;
            primaNotaRiga.CodModelloRiparto = anagraficaCliente.ModelloRiparto;

            // With ContabilitaPlus, the account is the one the client used in the batch row's
            // original note (rigaDistinta.IdPrimaNota). Otherwise it is the client's default
            // Conto.
            if (LicenseHelper.IsEnabled(ModuliGestionali.ContabilitaPlus))
            {
                primaNotaRiga.CodiceConto = GetCodiceContoAnagraficaDaRigaContabile(rigaDistinta.IdPrimaNota, primaNotaRiga.TipoAnagrafica, primaNotaRiga.IdAnagrafica);
            }
            else
            {
                primaNotaRiga.CodiceConto = anagraficaCliente.Conto;
            }

	        // Analytic info is resolved from the account just chosen, so this call must follow the
	        // account choice.
	        primaNotaRiga.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, primaNotaRiga.CodiceConto), primaNotaContabileEntity.GeneraMovimentoCommessa, primaNotaContabileEntity.GeneraMovimentoCentroDiCosto);
            primaNotaRiga.TipoScadenzaCollegata = TipoRata.RataDistinta;
            // The row links to distinta-type installments; the real links are carried by the
            // closing installments that CreaScadenzaChiusura adds to ScadenzeChiusura.
            primaNotaRiga.IdScadenza = ID_SCADENZA_DA_IMPOSTARE;
            primaNotaRiga.GeneraScadenze = true;
            primaNotaRiga.Partita = rigaDistinta.Partita;

            if (GestioneInfragruppo())
            {
                primaNotaRiga.ContoInfragruppo = anagraficaCliente.Infragruppo;
            }

            // The document caption is set only when the batch row has a non-null document date.
            if (!DBHelper.IsNullDate(rigaDistinta.DataDocumento))
            {
                primaNotaRiga.Commento = new TextItem("Documento {0} del {1}", -1, rigaDistinta.NumeroDocumento,
                    rigaDistinta.DataDocumento.ToString(CurrentUserContext.Data(UserContext.Current))).ToString();
            }

            decimal totaleImportoRigaCliente;
            totaleImportoRigaCliente = default(decimal);

            // totaleImportoRigaCliente starts as the amount to close on this row.
            // CreaScadenzaChiusura lowers it by ref as each opening is closed.
            if (rigaDistinta.Segno == Segno.Positivo)
            {
                primaNotaRiga.ImportoAvere = rigaDistinta.ImportoAnticipato;
                primaNotaRiga.ImportoAvereVB = rigaDistinta.ImportoAnticipato;
                primaNotaRiga.ImportoDare = decimal.Zero;
                primaNotaRiga.ImportoDareVB = decimal.Zero;
                totaleImportoRigaCliente = rigaDistinta.ImportoAnticipato;
            }
            else
            {
                primaNotaRiga.ImportoAvere = decimal.Zero;
                primaNotaRiga.ImportoAvereVB = decimal.Zero;
                primaNotaRiga.ImportoDare = -rigaDistinta.ImportoAnticipato;
                primaNotaRiga.ImportoDareVB = -rigaDistinta.ImportoAnticipato;
                totaleImportoRigaCliente = -rigaDistinta.ImportoAnticipato;
            }

            // gestione analitica
            // ANAGRAFICHE
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                // Runs after the amounts are set, because the analytic movements read the row's
                // dare and avere.
                GeneraAnaliticaChiusuraCliente(primaNotaContabileEntity, primaNotaRiga, TipoAnagraficaOperativa.Cliente, rigaDistinta.IdAnagrafica, rigaDistinta.IdPrimaNota);
            }

            // Aggiungo le scadenze come per la fattura
            decimal totaleChiusuraDareVB;
            decimal totaleChiusuraAvereVB;
            short nrRata;
            nrRata = default(short);
            totaleChiusuraDareVB = default(decimal);
            totaleChiusuraAvereVB = default(decimal);

            ScadenzeDataLayer dataLayer = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");
            // The first read uses filter 0. For each returned opening whose SaldoChiusuraVB is
            // zero, a second read filtered on its IdScadenza adds results to a copy of the first
            // list. Only entries with a non-zero saldo are then closed.
            List<RigaScadenza> listScadenzeApertura = dataLayer.ReadApertureNoChiusureDistintaAnticipi(TipologiaDocumento.AperturaAnticiporetta, rigaDistinta.IdPrimaNota, idPNChiusura, 0);
            List<RigaScadenza> listScadenzeChiusura = new List<RigaScadenza>(listScadenzeApertura);
            var listScadenzeSenzaChiusureCollegate = listScadenzeApertura.Where(a => a.SaldoChiusuraVB == 0);
            foreach (var item in listScadenzeSenzaChiusureCollegate)
            {
                listScadenzeChiusura.AddRange(dataLayer.ReadApertureNoChiusureDistintaAnticipi(TipologiaDocumento.AperturaAnticiporetta, rigaDistinta.IdPrimaNota, idPNChiusura, item.IdScadenza));
            }

            IEnumerable<RigaScadenza> listScadenzeConChiusureCollegate = listScadenzeChiusura.Where(a => a.SaldoChiusuraVB != 0);
            foreach (RigaScadenza scadenzaApertura in listScadenzeConChiusureCollegate)
            {
                // Each call closes as much as is still left, lowers totaleImportoRigaCliente, adds
                // to the dare/avere totals and numbers the rates 1, 2, 3 through nrRata.
                CreaScadenzaChiusura(rigaDistinta, primaNotaContabileEntity, ref totaleImpostaSP, primaNotaRiga, ref totaleImportoRigaCliente, ref totaleChiusuraDareVB, ref totaleChiusuraAvereVB, ref nrRata, scadenzaApertura);
            }
        }

        /// <summary>
        /// Genera analitica chiusura cliente
        /// </summary>
        /// <param name="primaNota"></param>
        /// <param name="rigaContabile"></param>
        /// <param name="tipoAnagrafica"></param>
        /// <param name="idAnagrafica"></param>
        /// <param name="idPrimaNota"></param>
        private void GeneraAnaliticaChiusuraCliente(PrimaNotaContabileEntity primaNota, PrimaNotaRigaContabile rigaContabile, TipoAnagraficaOperativa tipoAnagrafica, int idAnagrafica, int idPrimaNota)
        {
            // Valorizzo il testa analitica
            decimal importoTotale = rigaContabile.ImportoDareVB + rigaContabile.ImportoAvereVB;

            // The signed total is negated for an Attivo row with dare, or a Passivo row with
            // avere. For example, an Attivo row with dare 300.00 gives -300.00, which is passed to
            // the commessa side.
            if ((rigaContabile.SezioneBilancio == SezioneBilancio.Attivo && rigaContabile.ImportoDareVB != 0) ||
                (rigaContabile.SezioneBilancio == SezioneBilancio.Passivo && rigaContabile.ImportoAvereVB != 0))
            {
                importoTotale *= -1;
            }

            // verifico se ho già dei cdc_dettagli a partire dalla prima nota in oggetto
            MovimentiAnaliticiCDCDettagliDataLayer dataLayerCdc = CreateDataLayer<MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer");
            MovimentoAnaliticoCdc testaMovAnaliticoCdc = dataLayerCdc.Read_PrimaNota(primaNota.IdPrimaNota);
            // A missing analytic head gives 0, which the branches below treat as no existing
            // movement.
            int IdMovCDC = testaMovAnaliticoCdc?.Testa.IdMovCDC ?? 0;

            // verifico se ho già dei com_dettagli a partire dalla prima nota in oggetto
            MovimentiAnaliticiComDataLayer dataLayerCom = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
            MovimentoAnaliticoCom testaMovAnaliticoCom = dataLayerCom.Read_PrimaNota(primaNota.IdPrimaNota);
            int IdMovCommessa = testaMovAnaliticoCom?.Testa.IdMovCommessa ?? 0;

            // Under ANASegueCOGE, CDC details are copied from the opening's analytic info, when
            // RecuperaAnaCdcAperture is set, info is found and the row generates CDC movements.
            // Otherwise a non-zero IdMovCDC only gets its head recreated.
            if (primaNota.Impostazioni.ANASegueCOGE)
            {
                // Chiusura anticipi da analitica
                if (primaNota.Impostazioni.RecuperaAnaCdcAperture)
                {
                    RigaMovimentoAnaliticoCdcCollegatoEntity infoAnaliticaApertura = dataLayerCdc.GetInfoAnaliticaRigaApertura(idPrimaNota, tipoAnagrafica, idAnagrafica);
                    if (infoAnaliticaApertura != null && rigaContabile.GeneraMovimentoAnaliticoCDC)
                    {
                        dataLayerCdc.AddMovimentoAnaliticoCDCDettagli(primaNota, rigaContabile.ImportoDareVB, rigaContabile.ImportoAvereVB, rigaContabile.CodiceConto, infoAnaliticaApertura.CodiceCDC, infoAnaliticaApertura.CodSottoCdc, infoAnaliticaApertura.ContoAnalitico, infoAnaliticaApertura.CausaleAnalitica, infoAnaliticaApertura.CodLineaProdotto, infoAnaliticaApertura.CodUnitaBusiness, rigaContabile.IdRiga, rigaContabile.SezioneBilancio, IdMovCDC);
                    }
                }
            }
            else
            {
                if (IdMovCDC != 0)
                {
                    dataLayerCdc.CreaTestaMovimentoCdcDettagli(primaNota, IdMovCDC);
                }
            }

            // The commessa side does not depend on ANASegueCOGE. It receives the signed
            // importoTotale, while the CDC side receives dare and avere separately.
            if (primaNota.Impostazioni.RecuperaAnaComAperture)
            {
                RigaMovimentoAnaliticoComCollegatoEntity infoAnaliticaApertura = dataLayerCom.GetInfoAnaliticaRigaApertura(idPrimaNota, tipoAnagrafica, idAnagrafica);
                if (infoAnaliticaApertura != null && rigaContabile.GeneraMovimentoAnaliticoCom)
                {
                    dataLayerCom.AddMovimentoAnaliticoCom(primaNota, importoTotale, rigaContabile.CodiceConto, infoAnaliticaApertura.CodCommessa, infoAnaliticaApertura.CodSottoCommessa, infoAnaliticaApertura.ContoAnalitico, infoAnaliticaApertura.CausaleAnalitica, infoAnaliticaApertura.CodLineaProdotto, infoAnaliticaApertura.CodUnitaBusiness, rigaContabile.IdRiga, rigaContabile.SezioneBilancio, IdMovCommessa, infoAnaliticaApertura.TipoMovimento);
                }
            }
            else
            {
                if (IdMovCommessa != 0)
                {
                    dataLayerCom.CreaTestaMovimentoCom(primaNota, IdMovCommessa);
                }
            }
        }

        /// <summary>
        /// Crea la scadenza di chiusura
        /// </summary>
        /// <param name="rigaDistinta"></param>
        /// <param name="primaNotaContabileEntity"></param>
        /// <param name="totaleImpostaSP"></param>
        /// <param name="rigaContabile"></param>
        /// <param name="importoDaChiudere"></param>
        /// <param name="importoDare"></param>
        /// <param name="importoAvere"></param>
        /// <param name="nrRata"></param>
        /// <param name="rigaApertura"></param>
        private void CreaScadenzaChiusura(RigaDistintaAnticipi rigaDistinta, PrimaNotaContabileEntity primaNotaContabileEntity, ref decimal totaleImpostaSP,
            PrimaNotaRigaContabile rigaContabile, ref decimal importoDaChiudere, ref decimal importoDare, ref decimal importoAvere, ref short nrRata, RigaScadenza rigaApertura)
        {
            // The opening is cloned, so subject, partita and other fields carry over. Amounts, ids
            // and rate data are then overwritten.
            RigaScadenza rigaChiusura = rigaApertura.Clone() as RigaScadenza;
            ValorizzaImportiScadenza(rigaChiusura, rigaApertura.ImportoDareVB, rigaApertura.ImportoAvereVB, Math.Abs(rigaApertura.SaldoChiusuraVB), importoDaChiudere);

            importoDare = importoDare + rigaChiusura.ImportoDareVB;
            importoAvere = importoAvere + rigaChiusura.ImportoAvereVB;
            // Traced with 600.00 to close and openings of saldo 400.00 and 300.00: the first
            // closes 400.00 and leaves 200.00, the second closes 200.00 and leaves 0. Any later
            // opening then gets zero amounts.
            importoDaChiudere = importoDaChiudere - Math.Abs(rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);

            // Same negated-IdRiga key as on the client row, with LinkApertura and RataApertura
            // pointing back to the opening installment.
            rigaChiusura.IdScadenza = -1 * rigaContabile.IdRiga;
            rigaChiusura.NumeroRata = ++nrRata;
            rigaChiusura.TipoRata = TipoRata.RataDistinta;
            rigaChiusura.LinkApertura = rigaApertura.IdScadenza;
            rigaChiusura.RataApertura = rigaApertura.NumeroRata;

            rigaChiusura.IdDocumento = 0;
            rigaChiusura.IdRiga = rigaContabile.IdRiga;
            // The due date is the batch row's DataDocumento. The flags mark date, amount and note
            // as set by hand.
            rigaChiusura.DataScadenza = rigaDistinta.DataDocumento;

            rigaChiusura.TipoDocumento = TipologiaDocumento.AperturaAnticiporetta;
            rigaChiusura.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            rigaChiusura.DataModificata = true;
            rigaChiusura.ImportoModificato = true;
            rigaChiusura.AnnotazioneModificata = true;

            rigaChiusura.RataDaInsoluto = false;
            rigaChiusura.BancaCliente = 0;
            rigaChiusura.InsolutoNoSopensione = false;

            // Client effect installments get ChiusuraTipologiaEffetto set; other installments keep
            // the value cloned from the opening.
            if (rigaChiusura.Effetto && rigaChiusura.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
            {
                // Di default spuntano i check per il passaggio dell'effetto
                rigaChiusura.ChiusuraTipologiaEffetto = true;
            }

            primaNotaContabileEntity.ScadenzeChiusura.Add(rigaChiusura);

            if (rigaApertura.ImportoIrpefVB != decimal.Zero)
            {
                // A full closing passes all of the opening's withholding. Any other closing passes
                // a proportional share, and a negative batch row subtracts it from the accumulator
                // instead of adding.
                if ((rigaApertura.ImportoDare != 0 && rigaApertura.ImportoDare == rigaChiusura.ImportoAvere) ||
                   (rigaApertura.ImportoAvere != 0 && rigaApertura.ImportoAvere == rigaChiusura.ImportoDare))
                {
                    if (rigaDistinta.Segno == Segno.Positivo)
                    {
                        mDatiPercipienti.TotaleIrpefVB += rigaApertura.ImportoIrpefVB;
                    }
                    else
                    {
                        mDatiPercipienti.TotaleIrpefVB -= rigaApertura.ImportoIrpefVB;
                    }

                    // Uguale, importo tutto
                    rigaChiusura.ImportoIrpef = rigaApertura.ImportoIrpefVB;
                    rigaChiusura.ImportoIrpefVB = rigaApertura.ImportoIrpefVB;
                }
                else
                {
                    // Calcolo le % sulla chiusura
                    decimal percentuale;
                    percentuale = default(decimal);

                    // The share is the closing amount over the opposite side of the opening: for
                    // example, dare 500.00 over avere 1,000.00 gives 0.5, so an ImportoIrpef of
                    // 200.00 contributes 100.00.
                    if (rigaChiusura.ImportoDare != decimal.Zero)
                    {
                        percentuale = rigaChiusura.ImportoDare / rigaApertura.ImportoAvere;
                    }
                    else
                    {
                        percentuale = rigaChiusura.ImportoAvere / rigaApertura.ImportoDare;
                    }

                    if (rigaDistinta.Segno == Segno.Positivo)
                    {
                        // Rounded with the document currency's rule. The same rounded figure is
                        // stored in both Irpef fields of the closing installment.
                        mDatiPercipienti.TotaleIrpefVB += primaNotaContabileEntity.CambioEDI.ValutaDocumento.Arrotonda(rigaApertura.ImportoIrpef * percentuale);
                    }
                    else
                    {
                        mDatiPercipienti.TotaleIrpefVB -= primaNotaContabileEntity.CambioEDI.ValutaDocumento.Arrotonda(rigaApertura.ImportoIrpef * percentuale);
                    }

                    rigaChiusura.ImportoIrpef = primaNotaContabileEntity.CambioEDI.ValutaDocumento.Arrotonda(rigaApertura.ImportoIrpef * percentuale);
                    rigaChiusura.ImportoIrpefVB = primaNotaContabileEntity.CambioEDI.ValutaDocumento.Arrotonda(rigaApertura.ImportoIrpef * percentuale);
                }
            }

            // Split Payment
            ParametriAziendaContabili currentParametriAziendaContabili = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            // VAT is added only under SplitPayment management, for a client installment on a row
            // marked SoggettoSplitPayment. The last argument is false for clients, and a null
            // result adds nothing.
            if (currentParametriAziendaContabili.GestioneSplitPayment == TipoGestioneSplitPayment.SplitPayment
                && rigaChiusura.TipoAnagrafica == TipoAnagraficaOperativa.Cliente
                && rigaContabile.SoggettoSplitPayment)
            {
                SplitPayment splitPayment = AlbeTorScadenze.GetTotaleImposta(this.AlbeTor, rigaChiusura.LinkApertura, rigaChiusura.RataApertura, rigaChiusura.ImportoDare, rigaChiusura.ImportoDareVB, rigaChiusura.ImportoAvere, rigaChiusura.ImportoAvereVB, (rigaChiusura.TipoAnagrafica == TipoAnagraficaOperativa.Cliente ? false : true));

                if (splitPayment != null)
                {
                    totaleImpostaSP = totaleImpostaSP + primaNotaContabileEntity.CambioEDI.ValutaBase.Arrotonda(splitPayment.TotaleImpostaVB);
                }
            }
        }

        /// <summary>
        /// Crea la riga della ritenuta di acconto attiva
        /// </summary>
        /// <param name="primaNota"></param>
        private void CreaRigheRitenutaAccontoAttiva(PrimaNotaContabileEntity primaNota)
        {
            // The withholding moves between two sales-parameter accounts, "da accertare" and
            // "accertata", as opposite sides of one pair of rows.
            ParametriAziendaVendite currentParametriAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(this.AlbeTor);
            string codicContoCosto = currentParametriAziendaVendite.CodRitenutaAccontoAttivaDaAccertare;
            string codiceContoAvere = currentParametriAziendaVendite.CodRitenutaAccontoAttivaAccertata;

            // Costo
            PrimaNotaRigaContabile primaNotaRiga = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(primaNotaRiga);

            if (primaNota.IdPrimaNota > 0)
            {
                primaNotaRiga.IdPrimaNota = primaNota.IdPrimaNota;
            }
            primaNotaRiga.TipoRiga = TipoRigaPrimaNota.RigaGenerica;
            primaNotaRiga.CodiceConto = codicContoCosto;
            primaNotaRiga.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            primaNotaRiga.IdAnagrafica = 0;

            primaNotaRiga.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor, primaNotaRiga.CodiceConto, primaNotaRiga.TipoAnagrafica, primaNotaRiga.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
            primaNotaRiga.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, codicContoCosto), primaNota.GeneraMovimentoCommessa, primaNota.GeneraMovimentoCentroDiCosto);

            // Traced: TotaleIrpefVB 120.00 puts avere 120.00 on the first account and dare 120.00
            // on the second. -120.00 swaps the sides, each for 120.00.
            if (mDatiPercipienti.TotaleIrpefVB > 0)
            {
                primaNotaRiga.ImportoDare = decimal.Zero;
                primaNotaRiga.ImportoDareVB = decimal.Zero;

                primaNotaRiga.ImportoAvere = mDatiPercipienti.TotaleIrpefVB;
                primaNotaRiga.ImportoAvereVB = mDatiPercipienti.TotaleIrpefVB;
            }
            else
            {
                primaNotaRiga.ImportoDare = mDatiPercipienti.TotaleIrpefVB * -1;
                primaNotaRiga.ImportoDareVB = mDatiPercipienti.TotaleIrpefVB * -1;

                primaNotaRiga.ImportoAvere = decimal.Zero;
                primaNotaRiga.ImportoAvereVB = decimal.Zero;
            }

            // Avere
            PrimaNotaRigaContabile primaNotaRigaAvere = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(primaNotaRigaAvere);

            if (primaNota.IdPrimaNota > 0)
            {
                primaNotaRigaAvere.IdPrimaNota = primaNota.IdPrimaNota;
            }
            primaNotaRigaAvere.TipoRiga = TipoRigaPrimaNota.RigaGenerica;
            primaNotaRigaAvere.CodiceConto = codiceContoAvere;
            primaNotaRigaAvere.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            primaNotaRigaAvere.IdAnagrafica = 0;

            primaNotaRigaAvere.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor, primaNotaRigaAvere.CodiceConto, primaNotaRigaAvere.TipoAnagrafica, primaNotaRigaAvere.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
            primaNotaRigaAvere.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, codiceContoAvere), primaNota.GeneraMovimentoCommessa, primaNota.GeneraMovimentoCentroDiCosto);

            // Mirrors the first row's sides, so both rows carry the same absolute amount on
            // opposite sides.
            if (mDatiPercipienti.TotaleIrpefVB < 0)
            {
                primaNotaRigaAvere.ImportoDare = decimal.Zero;
                primaNotaRigaAvere.ImportoDareVB = decimal.Zero;

                primaNotaRigaAvere.ImportoAvere = mDatiPercipienti.TotaleIrpefVB * -1;
                primaNotaRigaAvere.ImportoAvereVB = mDatiPercipienti.TotaleIrpefVB * -1;
            }
            else
            {
                primaNotaRigaAvere.ImportoDare = mDatiPercipienti.TotaleIrpefVB;
                primaNotaRigaAvere.ImportoDareVB = mDatiPercipienti.TotaleIrpefVB;

                primaNotaRigaAvere.ImportoAvere = decimal.Zero;
                primaNotaRigaAvere.ImportoAvereVB = decimal.Zero;
            }
        }
        
        /// <summary>
        /// Aggiorna l'oggetto della scadenza di chiusura
        /// </summary>
        /// <param name="rigaChiusura"></param>
        /// <param name="aperturaDare"></param>
        /// <param name="aperturaAvere"></param>
        /// <param name="saldoApertura"></param>
        /// <param name="importoDaChiudere"></param>
        private void ValorizzaImportiScadenza(RigaScadenza rigaChiusura, decimal aperturaDare, decimal aperturaAvere, decimal saldoApertura, decimal importoDaChiudere)
        {
            // An opening in dare is closed in avere, and one in avere is closed in dare. The
            // amount is capped at the opening's saldo: saldo 300.00 with 500.00 to close gives
            // 300.00, and with 200.00 to close it gives 200.00.
            if (aperturaDare != decimal.Zero)
            {
                rigaChiusura.ImportoDare = decimal.Zero;
                rigaChiusura.ImportoDareVB = decimal.Zero;

                if (importoDaChiudere >= saldoApertura)
                {
                    rigaChiusura.ImportoAvere = saldoApertura;
                    rigaChiusura.ImportoAvereVB = saldoApertura;
                }
                else
                {
                    rigaChiusura.ImportoAvere = importoDaChiudere;
                    rigaChiusura.ImportoAvereVB = importoDaChiudere;
                }

                rigaChiusura.ImportoChiusura = rigaChiusura.ImportoAvere;
                rigaChiusura.ImportoChiusuraVB = rigaChiusura.ImportoAvereVB;
            }
            else
            {
                rigaChiusura.ImportoAvere = decimal.Zero;
                rigaChiusura.ImportoAvereVB = decimal.Zero;
                if (importoDaChiudere >= saldoApertura)
                {
                    rigaChiusura.ImportoDare = saldoApertura;
                    rigaChiusura.ImportoDareVB = saldoApertura;
                }
                else
                {
                    rigaChiusura.ImportoDare = importoDaChiudere;
                    rigaChiusura.ImportoDareVB = importoDaChiudere;
                }

                rigaChiusura.ImportoChiusura = rigaChiusura.ImportoDare;
                rigaChiusura.ImportoChiusuraVB = rigaChiusura.ImportoDareVB;
            }
        }

        /// <summary>
        /// Legge il codice conto dalla riga anagrafica
        /// </summary>
        /// <param name="idPrimaNota"></param>
        /// <param name="tipoAnagrafica"></param>
        /// <param name="idAnagrafica"></param>
        /// <returns></returns>
        private string GetCodiceContoAnagraficaDaRigaContabile(int idPrimaNota, TipoAnagraficaOperativa tipoAnagrafica, int idAnagrafica)
        {
            // Takes the first matching CodConto for that note, subject type and subject, with
            // TipoRiga = 1 as written.
            var sql = string.Format(@"SELECT TOP 1 CodConto FROM COGPrimeNoteRCont WHERE IdPrimaNota = {0} AND TipoCliFor = {1} 
                                    AND IdCliFor = {2} AND TipoRiga = 1", idPrimaNota, (int)tipoAnagrafica, idAnagrafica);

            return DataDBFactory.DBCreate().ExecuteScalar<string>(sql, (DataParameters)null);
        }

        /// <summary>
        /// Controlla se bisogna gestire l'infragruppo
        /// </summary>
        /// <returns></returns>
        private bool GestioneInfragruppo()
        {
            // Both the Infragruppo license and the company flag GestisciPrimeNoteInfragruppo are
            // required.
            return LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo) && AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor).GestisciPrimeNoteInfragruppo;
        }
        #endregion
    }
}
