/*
 * Builds a new prima nota entry, the target, from a source prima nota document, as an integration
 * entry or a self-invoice. The two public Fill methods store source and target in the two fields
 * and then call the private steps in a fixed order. The header step runs first because the later
 * steps read the counterpart, dates and currency it sets on the target. VAT rows come next because
 * the accounting rows sum the target's VAT rows. Totals and installment links come last. The
 * fields are overwritten on every call, so an instance handles one conversion at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Analitica;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Scadenziario;

namespace Pellarex.Common
{
    /// <summary>
    /// Keeps the source and target entries in fields between the private steps. The constructor is
    /// protected, so only a derived type can create an instance.
    /// </summary>
    public class PrimaNotaDocumentiIntegrazionePrepare : DataLayerBase
    {
        /// <summary>
        /// Source entry. The methods shown read it but never assign any of its properties.
        /// </summary>
        private PrimaNotaDocumentoEntity mPrimaNotaDocumentoAcquistiEntity;
        /// <summary>
        /// Target entry, which every step writes into.
        /// </summary>
        private PrimaNotaDocumentoEntity mPrimaNotaDocumentoVenditeEntity;
        #region "methods"
        protected PrimaNotaDocumentiIntegrazionePrepare(string itemName) : base(itemName) { }

        /// <summary>
        /// Shorter path: it builds the header and the VAT rows, then computes totals. It creates no
        /// accounting rows, no installments and no installment links.
        /// </summary>
        public void FillPrimaNotaDocumentoEntity(PrimaNotaDocumentoEntity documentoSorgenteEntity, PrimaNotaDocumentoEntity primaNotaDocumentoEntity)
        {
            mPrimaNotaDocumentoAcquistiEntity = documentoSorgenteEntity;
            mPrimaNotaDocumentoVenditeEntity = primaNotaDocumentoEntity;
            PrepareTestaPrimaNota();
            PrepareRigheIva();
            mPrimaNotaDocumentoVenditeEntity.CalcolaTotali();
        }

        /// <summary>
        /// Full integration path. The accounting rows sum the target VAT rows, so PrepareRigheIva
        /// must run before them. Totals are computed only after all rows exist, and installments
        /// are linked to the rows last.
        /// </summary>
        public void FillPrimaNotaDocumentoIntegrazioneEntity(PrimaNotaDocumentoEntity documentoSorgenteEntity, PrimaNotaDocumentoEntity primaNotaDocumentoEntity)
        {
            mPrimaNotaDocumentoAcquistiEntity = documentoSorgenteEntity;
            mPrimaNotaDocumentoVenditeEntity = primaNotaDocumentoEntity;
            PrepareTestaPrimaNota();
            PrepareRigheIva();
            PrepareRigheContabiliIntegrazione();
            mPrimaNotaDocumentoVenditeEntity.CalcolaTotali();
            mPrimaNotaDocumentoVenditeEntity.CollegaScadenzeARighe();
        }

        /// <summary>
        /// Copies the header from source to target and adapts it. The steps depend on each other:
        /// the numbering lookup reads the target registration date set earlier in this method, and
        /// the counterpart lookup reads the causale and document date already set.
        /// </summary>
        private void PrepareTestaPrimaNota()
        {
            var oParametriAzienda = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            mPrimaNotaDocumentoVenditeEntity.Impostazioni.SetParametriAzienda(oParametriAzienda);
            
            mPrimaNotaDocumentoVenditeEntity.Proprieta = mPrimaNotaDocumentoAcquistiEntity.Proprieta;
            // SetProprieta gets the settings looked up for the property that was just copied from
            // the source.
            mPrimaNotaDocumentoVenditeEntity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, mPrimaNotaDocumentoVenditeEntity.Proprieta), true);

            /* BODY */
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.CentriDiCosto))
            {
                // Analytic defaults are applied only when the cost-center module is licensed. The
                // commessa causale comes from the sales-side settings loaded just above.
                mPrimaNotaDocumentoVenditeEntity.CodCausaleCommessa = mPrimaNotaDocumentoVenditeEntity.Impostazioni.CodCausaleCommessaVend;
                mPrimaNotaDocumentoVenditeEntity.SetDatiDefaultAnalitica();
                CausaleMovimentoAnalitico oCausaleAnalitica = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, mPrimaNotaDocumentoVenditeEntity.CodCausaleCommessa);
                mPrimaNotaDocumentoVenditeEntity.SetCausaleAnalitica(oCausaleAnalitica);
            }
            // / BODY

            // HEAD
            if (mPrimaNotaDocumentoAcquistiEntity.GeneraAutofattura)
            {
                // Self-invoice: the causale depends only on the VAT sign of the source EDI
                // causale. SetCausale then loads the full causale record for that code.
                mPrimaNotaDocumentoVenditeEntity.CausaleContabile = mPrimaNotaDocumentoVenditeEntity.GetCausaleAutofattura(mPrimaNotaDocumentoAcquistiEntity.CausaleEDI.SegnoIVA);
                mPrimaNotaDocumentoVenditeEntity.SetCausale(AlbeTorCommon.GetCausaliContabili(AlbeTor, mPrimaNotaDocumentoVenditeEntity.CausaleContabile), true);
            }
            else
            {
                // Integration: GetCausaleIntegrazione picks the causale from the source property,
                // using the intra-EU flag and the VAT sign, and falls back to fixed codes when the
                // setting is blank.
                mPrimaNotaDocumentoVenditeEntity.CausaleContabile = GetCausaleIntegrazione(mPrimaNotaDocumentoAcquistiEntity.Proprieta, mPrimaNotaDocumentoAcquistiEntity.Intracomunitario, mPrimaNotaDocumentoAcquistiEntity.CausaleEDI.SegnoIVA);
                mPrimaNotaDocumentoVenditeEntity.SetCausale(AlbeTorCommon.GetCausaliContabili(AlbeTor, mPrimaNotaDocumentoVenditeEntity.CausaleContabile), true);
            }

            mPrimaNotaDocumentoVenditeEntity.DataRegistrazione = mPrimaNotaDocumentoAcquistiEntity.DataRegistrazione;
            // The target document date is the source registration date, not the source document
            // date.
            mPrimaNotaDocumentoVenditeEntity.DataDocumento = mPrimaNotaDocumentoAcquistiEntity.DataRegistrazione;
            mPrimaNotaDocumentoVenditeEntity.DataCompetenzaContabile = mPrimaNotaDocumentoAcquistiEntity.DataCompetenzaContabile;
            // The VAT competence date is chosen only for a source that is reverse charge, in
            // suspension and not a self-invoice. It is the source document date or the source
            // registration date, depending on the setting. Every other case copies the source VAT
            // competence date.
            if (mPrimaNotaDocumentoAcquistiEntity.ReverseCharge && mPrimaNotaDocumentoAcquistiEntity.InSospensione && !mPrimaNotaDocumentoAcquistiEntity.GeneraAutofattura)
            {
                if (mPrimaNotaDocumentoAcquistiEntity.Impostazioni.CompetenzaIvaDaDataDocumento)
                {
                    mPrimaNotaDocumentoVenditeEntity.DataCompetenzaIva = mPrimaNotaDocumentoAcquistiEntity.DataDocumento;
                }
                else
                {
                    mPrimaNotaDocumentoVenditeEntity.DataCompetenzaIva = mPrimaNotaDocumentoAcquistiEntity.DataRegistrazione;
                }
            }
            else
            {
                mPrimaNotaDocumentoVenditeEntity.DataCompetenzaIva = mPrimaNotaDocumentoAcquistiEntity.DataCompetenzaIva;
            }
            // Both fiscal years are resolved from the dates just set: the accounting year from the
            // competence date, the registration year from the registration date.
            mPrimaNotaDocumentoVenditeEntity.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, mPrimaNotaDocumentoVenditeEntity.DataCompetenzaContabile));
            mPrimaNotaDocumentoVenditeEntity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, mPrimaNotaDocumentoVenditeEntity.DataRegistrazione));

            // Suspension carries over only for intra-EU sources. A suspended source that is not
            // intra-EU gives a target that is not in suspension.
            mPrimaNotaDocumentoVenditeEntity.InSospensione = mPrimaNotaDocumentoAcquistiEntity.Intracomunitario && mPrimaNotaDocumentoAcquistiEntity.InSospensione
                ? true
                : false;

            // The link to the source document is cleared: the type is set, but the id is zero.
            mPrimaNotaDocumentoVenditeEntity.TipoDocumentoCollegato = Enum.TipologiaDocumento.PrimaNotaDefinitiva;
            mPrimaNotaDocumentoVenditeEntity.IdDocumentoCollegato = 0;
            // Uses the source's dedicated self-invoice sezionale when it is enabled and valid;
            // otherwise it uses the company's sales sezionale for integrations. The VAT sezionale
            // is then taken from the numbering that was chosen.
            mPrimaNotaDocumentoVenditeEntity.SetNumerazioneDocumento(GetSezionaleIntegrazione(mPrimaNotaDocumentoAcquistiEntity.NumerazioneDocumentoEDI, oParametriAzienda.SezionaleIvaVenditePerIntegrazione));
            mPrimaNotaDocumentoVenditeEntity.SezionaleIva = mPrimaNotaDocumentoVenditeEntity.NumerazioneDocumentoEDI.CodiceNumerazione;
            // Document number, protocol, reference and partita are taken from the numbering only
            // when the target is not in the Added state. For a new target these four fields are
            // not set here.
            if (mPrimaNotaDocumentoVenditeEntity.EntityState != CardEntityState.Added)
            {
                mPrimaNotaDocumentoVenditeEntity.NumeroDocumento = mPrimaNotaDocumentoVenditeEntity.NumerazioneDocumentoEDI.NumeroCompleto;
                mPrimaNotaDocumentoVenditeEntity.Protocollo = mPrimaNotaDocumentoVenditeEntity.NumerazioneDocumentoEDI.UltimoNumero;
                mPrimaNotaDocumentoVenditeEntity.Riferimento = mPrimaNotaDocumentoVenditeEntity.NumerazioneDocumentoEDI.Riferimento;
                mPrimaNotaDocumentoVenditeEntity.Partita = mPrimaNotaDocumentoVenditeEntity.NumerazioneDocumentoEDI.Partita;
            }

            mPrimaNotaDocumentoVenditeEntity.TipoPrimaNotaProvvDefinitiva = mPrimaNotaDocumentoAcquistiEntity.TipoPrimaNotaProvvDefinitiva;

            // A self-invoice target goes to the company's integration customer. Otherwise it keeps
            // the source counterpart type and id.
            if (mPrimaNotaDocumentoAcquistiEntity.GeneraAutofattura)
            {
                mPrimaNotaDocumentoVenditeEntity.TipoControparte = Enum.TipoAnagraficaOperativa.Cliente;
                mPrimaNotaDocumentoVenditeEntity.IdAnagrafica = oParametriAzienda.ClienteIntegrazione;
            }
            else
            {
                mPrimaNotaDocumentoVenditeEntity.TipoControparte = mPrimaNotaDocumentoAcquistiEntity.TipoControparte;
                mPrimaNotaDocumentoVenditeEntity.IdAnagrafica = mPrimaNotaDocumentoAcquistiEntity.IdAnagrafica;
            }
            // SOLO PER IMPOSTARE I PARAMETRI CONTABILI
            var infoControparteVendite = AlbeTorContabilita.GetContropartePrimaNotaResult(AlbeTor, mPrimaNotaDocumentoVenditeEntity.TipoControparte, mPrimaNotaDocumentoVenditeEntity.IdAnagrafica, mPrimaNotaDocumentoVenditeEntity.CausaleContabile, mPrimaNotaDocumentoVenditeEntity.DataDocumento);
            mPrimaNotaDocumentoVenditeEntity.SetControparte(infoControparteVendite, false);
            mPrimaNotaDocumentoVenditeEntity.SetAliquoteIva(mPrimaNotaDocumentoAcquistiEntity.AliquoteIvaEDI);
            // FINE

            if (mPrimaNotaDocumentoAcquistiEntity.GeneraAutofattura)
            {
                // A self-invoice uses the company's integration payment code.
                mPrimaNotaDocumentoVenditeEntity.CondizionePagamento = oParametriAzienda.CodPagamentoIntegrazione;
            }
            else
            {
                mPrimaNotaDocumentoVenditeEntity.CondizionePagamento = mPrimaNotaDocumentoAcquistiEntity.CondizionePagamento;
            }
            // A null or empty payment condition turns on manual installments; any other value
            // turns them off.
            if (string.IsNullOrEmpty(mPrimaNotaDocumentoVenditeEntity.CondizionePagamento))
            {
                mPrimaNotaDocumentoVenditeEntity.ScadenzeManuali = true;
            }
            else
            {
                mPrimaNotaDocumentoVenditeEntity.ScadenzeManuali = false;
            }
            // Currency, exchange rate, fixing and the foreign-currency tax squaring flag are
            // copied unchanged, so the target stays in the source currency.
            mPrimaNotaDocumentoVenditeEntity.Divisa = mPrimaNotaDocumentoAcquistiEntity.Divisa;
            mPrimaNotaDocumentoVenditeEntity.SetCambio(mPrimaNotaDocumentoAcquistiEntity.CambioEDI);
            mPrimaNotaDocumentoVenditeEntity.Fixing = mPrimaNotaDocumentoAcquistiEntity.Fixing;

            mPrimaNotaDocumentoVenditeEntity.QuadraImpostaInValuta = mPrimaNotaDocumentoAcquistiEntity.QuadraImpostaInValuta;

            if (mPrimaNotaDocumentoAcquistiEntity.GeneraAutofattura)
            {
                // Self-invoice only: the target records the source counterpart, the source's first
                // supplier opening installment and the supplier's analytic allocations.
                mPrimaNotaDocumentoVenditeEntity.GeneraAutofattura = mPrimaNotaDocumentoAcquistiEntity.GeneraAutofattura;
                mPrimaNotaDocumentoVenditeEntity.IdAnagraficaIntegrazioneSource = mPrimaNotaDocumentoAcquistiEntity.IdAnagrafica;
                // Only the first supplier installment is used. If there is none, the installment
                // id and type fields on the target are left as they were.
                var scadenzaPrimaNotaAcquisti = mPrimaNotaDocumentoAcquistiEntity.ScadenzeApertura.Where(r => r.TipoAnagrafica == Enum.TipoAnagraficaOperativa.Fornitore).FirstOrDefault();
                if (scadenzaPrimaNotaAcquisti != null)
                {
                    mPrimaNotaDocumentoVenditeEntity.IdScadenzaIntegrazioneSource = mPrimaNotaDocumentoAcquistiEntity.ScadenzeApertura.Where(r => r.TipoAnagrafica == Enum.TipoAnagraficaOperativa.Fornitore).FirstOrDefault().IdScadenza;
                    mPrimaNotaDocumentoVenditeEntity.TipoScadenzaIntegrazioneSource = mPrimaNotaDocumentoAcquistiEntity.ScadenzeApertura.Where(r => r.TipoAnagrafica == Enum.TipoAnagraficaOperativa.Fornitore).FirstOrDefault().TipologiaPagamento;
                }

                var movimentoAnaliticoCDC = mPrimaNotaDocumentoAcquistiEntity.GetMovimentoAnaliticoCdc();
                if (movimentoAnaliticoCDC != null)
                {
                    // Finds the analytic CDC row linked to the source's first supplier accounting
                    // row. If no such analytic row exists, the CDC source info is left unset.
                    var movimentoAnaliticoCDCFornitore = movimentoAnaliticoCDC.Righe.Where(r => r.LinkIdRigaPrimaNota == mPrimaNotaDocumentoAcquistiEntity.GetRigheContabili().Where(rc => rc.TipoAnagrafica == Enum.TipoAnagraficaOperativa.Fornitore).FirstOrDefault().IdRiga).FirstOrDefault();
                    if (movimentoAnaliticoCDCFornitore != null)
                    {
                        mPrimaNotaDocumentoVenditeEntity.InfoAnaliticaIntegrazioneSource = new InfoAnaliticaIntegrazioneSource(movimentoAnaliticoCDCFornitore.CausaleAnalitica, movimentoAnaliticoCDCFornitore.ContoAnalitico, movimentoAnaliticoCDCFornitore.CodiceCDC, movimentoAnaliticoCDCFornitore.CodSottoCdc, movimentoAnaliticoCDCFornitore.CodUnitaBusiness, movimentoAnaliticoCDCFornitore.CodLineaProdotto);
                    }
                }
                var movimentoAnaliticoCom = mPrimaNotaDocumentoAcquistiEntity.GetMovimentoAnaliticoCom();
                if (movimentoAnaliticoCom != null)
                {
                    // Same lookup for the commessa movement, whose source info also carries the
                    // movement type.
                    var movimentoAnaliticoCOMFornitore = movimentoAnaliticoCom.Righe.Where(r => r.LinkIdRigaPrimaNota == mPrimaNotaDocumentoAcquistiEntity.GetRigheContabili().Where(rc => rc.TipoAnagrafica == Enum.TipoAnagraficaOperativa.Fornitore).FirstOrDefault().IdRiga).FirstOrDefault();
                    if (movimentoAnaliticoCOMFornitore != null)
                    {
                        mPrimaNotaDocumentoVenditeEntity.InfoAnaliticaCOMIntegrazioneSource = new InfoAnaliticaCOMIntegrazioneSource(movimentoAnaliticoCOMFornitore.CausaleAnalitica, movimentoAnaliticoCOMFornitore.ContoAnalitico, movimentoAnaliticoCOMFornitore.CodCommessa, movimentoAnaliticoCOMFornitore.CodSottoCommessa, movimentoAnaliticoCOMFornitore.CodUnitaBusiness, movimentoAnaliticoCOMFornitore.CodLineaProdotto, movimentoAnaliticoCOMFornitore.TipoMovimento);
                    }
                }
            }
            // The comment is the target causale's EDI description plus the source protocol, cut to
            // 50 characters. With a blank description, the source comment is used instead.
            // Example: a 45-character description and protocol 123 give 45 + 7 + 3 = 55
            // characters, which is cut to 50.
            if (string.IsNullOrWhiteSpace(mPrimaNotaDocumentoVenditeEntity.CausaleEDI.Descrizione))
            {
                mPrimaNotaDocumentoVenditeEntity.Commento = mPrimaNotaDocumentoAcquistiEntity.Commento;
            }
            else
            {
                mPrimaNotaDocumentoVenditeEntity.Commento = mPrimaNotaDocumentoVenditeEntity.CausaleEDI.Descrizione + " Prot. " + mPrimaNotaDocumentoAcquistiEntity.Protocollo.ToString();
                if (mPrimaNotaDocumentoVenditeEntity.Commento.Length > 50)
                {
                    mPrimaNotaDocumentoVenditeEntity.Commento = mPrimaNotaDocumentoVenditeEntity.Commento.Substring(0, 50);
                }
            }

            // Both declaration ids are set to zero, whatever the source holds.
            mPrimaNotaDocumentoVenditeEntity.IdDichiarazione = 0;
            mPrimaNotaDocumentoVenditeEntity.IdDichiarazione2 = 0;
        }

        /// <summary>
        /// Returns the numbering for the target's document type, registration date, family and
        /// register, so the registration date must already be set. When the source numbering asks
        /// for a dedicated self-invoice sezionale, that one is tried first and returned if it is
        /// valid. Otherwise the default sezionale is used, and its result is returned even if it is
        /// not valid.
        /// </summary>
        private NumerazioneDocumento GetSezionaleIntegrazione(NumerazioneDocumento numerazioneDocumenti, string sezionaleDefault)
        {
            NumerazioneDocumento oNumerazione;
            if (numerazioneDocumenti.UsaSezionaleAutofatturaSpecifico)
            {
                oNumerazione = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, mPrimaNotaDocumentoVenditeEntity.TipoDocumento, mPrimaNotaDocumentoVenditeEntity.DataRegistrazione, mPrimaNotaDocumentoVenditeEntity.TipoFamiglia, mPrimaNotaDocumentoVenditeEntity.TipoRegistro, mPrimaNotaDocumentoAcquistiEntity.NumerazioneDocumentoEDI.SezionaleAutofattura);
                if (oNumerazione.IsValid) return oNumerazione;
            }

            oNumerazione = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, mPrimaNotaDocumentoVenditeEntity.TipoDocumento, mPrimaNotaDocumentoVenditeEntity.DataRegistrazione, mPrimaNotaDocumentoVenditeEntity.TipoFamiglia, mPrimaNotaDocumentoVenditeEntity.TipoRegistro, sezionaleDefault);
            return oNumerazione;
        }

        /// <summary>
        /// Picks a causale code from the property's settings. Intra-EU uses the Intrastat pair,
        /// otherwise the reverse-charge pair is used. A negative VAT sign selects the invoice
        /// causale, and any other sign selects the note causale. If the chosen setting is blank, a
        /// fixed code is returned by the same sign rule, so the result is never empty.
        /// </summary>
        private string GetCausaleIntegrazione(string proprieta, bool intrastat, Enum.Segno segnoIva)
        {
            var infoProprietaCausa = AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, proprieta);
            string strCausale = string.Empty;
            if (intrastat)
            {
                if (segnoIva == Enum.Segno.Negativo) strCausale = infoProprietaCausa.CausaleFatturaIntrastat;
                else strCausale = infoProprietaCausa.CausaleNoteIntrastat;
            }
            else
            {
                if (segnoIva == Enum.Segno.Negativo) strCausale = infoProprietaCausa.CausaleFatturaReverseCharge;
                else strCausale = infoProprietaCausa.CausaleNoteReverseCharge;
            }
            if (string.IsNullOrWhiteSpace(strCausale))
            {
                if (segnoIva == Enum.Segno.Negativo) strCausale = "AUFT";
                else strCausale = "AUNC";
            }
            return strCausale;
        }

        /// <summary>
        /// Copies source VAT rows into the target, after any rows the target already has.
        /// </summary>
        private void PrepareRigheIva()
        {
            int idRigaIva;
            PrimaNotaRigaIva oRigaIva = null;
            IEnumerable<PrimaNotaRigaIva> righeIva;
            if (mPrimaNotaDocumentoAcquistiEntity.GeneraAutofattura)
            {
                righeIva = mPrimaNotaDocumentoAcquistiEntity.RigheIva;
            }
            else
            {
                // When the source is not a self-invoice, an intra-EU source keeps every row.
                // Otherwise a row is kept only if it is flagged reverse charge and the source is
                // also reverse charge. Example: a reverse-charge source that is not intra-EU, with
                // three rows of which one is flagged, gives one target row.
                righeIva = mPrimaNotaDocumentoAcquistiEntity.RigheIva.Where(a => (mPrimaNotaDocumentoAcquistiEntity.ReverseCharge & a.ReverseCharge) || mPrimaNotaDocumentoAcquistiEntity.Intracomunitario);
            }
            foreach (var rigaIva in righeIva)
            {
                // Ids continue from the last target row: if that row has IdRiga 4, the new row
                // gets 5. An empty list starts at 1. NumeroRiga takes the same value as the id.
                if (mPrimaNotaDocumentoVenditeEntity.RigheIva.Count > 0)
                {
                    idRigaIva = mPrimaNotaDocumentoVenditeEntity.RigheIva.Last().IdRiga + 1;
                }
                else
                {
                    idRigaIva = 1;
                }

                oRigaIva = mPrimaNotaDocumentoVenditeEntity.RigheIva.CreateRow();
                // All fields are copied first; then the ids, the state and the reverse-charge flag
                // are overwritten. The flag comes from the target, not from the copied row.
                EntityMapper.Copy(rigaIva, oRigaIva);
                oRigaIva.IdPrimaNota = mPrimaNotaDocumentoVenditeEntity.IdDocumento;
                oRigaIva.IdRiga = idRigaIva;
                oRigaIva.NumeroRiga = (short)idRigaIva;
                oRigaIva.State = EntityState.Added;
                oRigaIva.ReverseCharge = mPrimaNotaDocumentoVenditeEntity.ReverseCharge;

                var oAliquotaIva = AlbeTorCommon.GetAliquotaIva(AlbeTor, rigaIva.CodiceIva);
                // When the rate defines a self-invoice VAT code, the row switches to that code and
                // its amounts are recalculated before the row is added.
                if (oAliquotaIva.IsValid && !string.IsNullOrWhiteSpace(oAliquotaIva.CodiceIvaAutofattura))
                {
                    oRigaIva.CodiceIva = oAliquotaIva.CodiceIvaAutofattura;
                    mPrimaNotaDocumentoVenditeEntity.CalcolaImportiRigheIva("CodiceIva", oRigaIva);
                }

                mPrimaNotaDocumentoVenditeEntity.RigheIva.Add(oRigaIva);
            }
        }

        /// <summary>
        /// Builds the target's accounting rows by mirroring the source, in this order: customer
        /// row, VAT row, counter-entry row. Each row goes on the side opposite to the matching
        /// source row. The customer row must come first because the counter-entry closes the
        /// installment that the customer row opens.
        /// </summary>
        private void PrepareRigheContabiliIntegrazione()
        {
            var rigaClienteFornitore = mPrimaNotaDocumentoAcquistiEntity.GetRigheContabili().Where(a => a.TipoRiga == Enum.TipoRigaPrimaNota.CliFor).FirstOrDefault();

            if (rigaClienteFornitore != null)
            {
                decimal importoValuta = 0;
                decimal contovaloreValuta = 0;
                
                // The side of the source CliFor row is judged by its VB avere amount. A nonzero
                // avere becomes target dare; otherwise the source dare becomes target avere. With
                // no CliFor row, no customer row and no opening installment are created.
                if (rigaClienteFornitore.ImportoAvereVB != 0)
                {
                    importoValuta = rigaClienteFornitore.ImportoAvere;
                    contovaloreValuta = rigaClienteFornitore.ImportoAvereVB;
                    
                    AggiungiRigaContabileIntegrazione(Enum.TipoRigaPrimaNota.CliFor, Enum.TipoAnagraficaOperativa.Cliente, mPrimaNotaDocumentoVenditeEntity.ContoClienteFornitore, importoValuta, contovaloreValuta, 0, 0);
                }
                else
                {
                    importoValuta = rigaClienteFornitore.ImportoDare;
                    contovaloreValuta = rigaClienteFornitore.ImportoDareVB;
                    
                    AggiungiRigaContabileIntegrazione(Enum.TipoRigaPrimaNota.CliFor, Enum.TipoAnagraficaOperativa.Cliente, mPrimaNotaDocumentoVenditeEntity.ContoClienteFornitore, 0, 0, importoValuta, contovaloreValuta);
                }
            }

            // The VAT row is booked on the debit VAT account from the company parameters.
            string codiceIvaDebito = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor).ContoIvaDebito;

            rigaClienteFornitore = mPrimaNotaDocumentoAcquistiEntity.GetRigheContabili().Where(a => a.TipoRiga == Enum.TipoRigaPrimaNota.Iva).FirstOrDefault();

            // The tax amounts come from the target VAT rows built by PrepareRigheIva, so they
            // reflect any self-invoice code changes. The source sums are used only to decide
            // whether a VAT row is needed when the source has none.
            var ivaIndetraibileVB = mPrimaNotaDocumentoAcquistiEntity.RigheIva.Sum(a => a.IndetraibileVB);
            var ivaCostoVB = mPrimaNotaDocumentoAcquistiEntity.RigheIva.Sum(a => a.IvaACostoVB);
            var imposta = mPrimaNotaDocumentoVenditeEntity.RigheIva.Sum(a => a.Imposta);
            var impostaVB = mPrimaNotaDocumentoVenditeEntity.RigheIva.Sum(a => a.ImpostaVB);

            if (rigaClienteFornitore != null)
            {
                // A source VAT row with a nonzero VB dare gives a target VAT row in avere;
                // otherwise the target row goes in dare.
                if (rigaClienteFornitore.ImportoDareVB != 0)
                {
                    AggiungiRigaContabileIntegrazione(Enum.TipoRigaPrimaNota.Iva, Enum.TipoAnagraficaOperativa.Nessuna, codiceIvaDebito, 0, 0, imposta, impostaVB);
                }
                else
                {
                    AggiungiRigaContabileIntegrazione(Enum.TipoRigaPrimaNota.Iva, Enum.TipoAnagraficaOperativa.Nessuna, codiceIvaDebito, imposta, impostaVB, 0, 0);
                }
            }
            else if ((ivaIndetraibileVB > 0) || (ivaCostoVB > 0))
            {
                // With no source VAT row, a row is added only if non-deductible or cost VAT is
                // positive. A positive VAT sign puts the tax in dare, any other sign in avere. If
                // neither sum is positive, no VAT row is added.
                if (mPrimaNotaDocumentoAcquistiEntity.CausaleEDI.SegnoIVA == Enum.Segno.Positivo)
                {
                    AggiungiRigaContabileIntegrazione(Enum.TipoRigaPrimaNota.Iva, Enum.TipoAnagraficaOperativa.Nessuna, codiceIvaDebito, imposta, impostaVB, 0, 0);
                }
                else
                {
                    AggiungiRigaContabileIntegrazione(Enum.TipoRigaPrimaNota.Iva, Enum.TipoAnagraficaOperativa.Nessuna, codiceIvaDebito, 0, 0, imposta, impostaVB);
                }
            }
            
            // The counter-entry amounts are the sums of the taxable amounts of the target VAT
            // rows, in currency and in base value.
            decimal contoValoreValuta = mPrimaNotaDocumentoVenditeEntity.RigheIva.Sum(a => a.Imponibile);
            decimal contovaloreImpostaValuta = mPrimaNotaDocumentoVenditeEntity.RigheIva.Sum(a => a.ImponibileVB);

            // If the source counter-entry rows have a nonzero dare total, the target counter-entry
            // goes in avere; a zero total puts it in dare. The row uses the target's
            // customer/supplier account.
            if (mPrimaNotaDocumentoAcquistiEntity.GetRigheContabili().Where(a => a.TipoRiga == Enum.TipoRigaPrimaNota.Contropartita).Sum(a => a.ImportoDare) != 0)
            {
                AggiungiRigaContabileIntegrazione(Enum.TipoRigaPrimaNota.Contropartita, Enum.TipoAnagraficaOperativa.Cliente, mPrimaNotaDocumentoVenditeEntity.ContoClienteFornitore, 0, 0, contoValoreValuta, contovaloreImpostaValuta);
            }
            else
            {
                AggiungiRigaContabileIntegrazione(Enum.TipoRigaPrimaNota.Contropartita, Enum.TipoAnagraficaOperativa.Cliente, mPrimaNotaDocumentoVenditeEntity.ContoClienteFornitore, contoValoreValuta, contovaloreImpostaValuta, 0, 0);
            }
        }

        /// <summary>
        /// Creates one accounting row in the target and adds it to the collection before filling it
        /// in. CliFor rows also open an installment, and Contropartita rows close one.
        /// </summary>
        private void AggiungiRigaContabileIntegrazione(Enum.TipoRigaPrimaNota tipoRiga, Enum.TipoAnagraficaOperativa tipoAnagrafica, string codiceConto, decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB)
        {
            PrimaNotaRigaContabileBase rigaContabileIntegrazione = (PrimaNotaRigaContabileBase)mPrimaNotaDocumentoVenditeEntity.GetRigheContabili().CreateRow();
            mPrimaNotaDocumentoVenditeEntity.GetRigheContabili().Add(rigaContabileIntegrazione);
            rigaContabileIntegrazione.TipoRiga = tipoRiga;
            rigaContabileIntegrazione.TipoAnagrafica = tipoAnagrafica;
            rigaContabileIntegrazione.IdAnagrafica = mPrimaNotaDocumentoVenditeEntity.IdAnagrafica;
            rigaContabileIntegrazione.CodiceConto = codiceConto;
            // Account data is always looked up as a customer account, whatever tipoAnagrafica is,
            // using the target's competence and registration dates.
            rigaContabileIntegrazione.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaContabileIntegrazione.CodiceConto, Enum.TipoAnagraficaOperativa.Cliente, rigaContabileIntegrazione.IdAnagrafica, mPrimaNotaDocumentoVenditeEntity.DataCompetenzaContabile, mPrimaNotaDocumentoVenditeEntity.DataRegistrazione));
            rigaContabileIntegrazione.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, codiceConto), mPrimaNotaDocumentoVenditeEntity.GeneraMovimentoCommessa, mPrimaNotaDocumentoVenditeEntity.GeneraMovimentoCentroDiCosto);
            rigaContabileIntegrazione.CodiceDivisa = mPrimaNotaDocumentoVenditeEntity.Divisa;
            rigaContabileIntegrazione.Fixing = mPrimaNotaDocumentoVenditeEntity.Fixing;
            rigaContabileIntegrazione.ImportoDare = importoDare;
            rigaContabileIntegrazione.ImportoDareVB = importoDareVB;
            rigaContabileIntegrazione.ImportoAvere = importoAvere;
            rigaContabileIntegrazione.ImportoAvereVB = importoAvereVB;
            rigaContabileIntegrazione.IdPrimaNota = mPrimaNotaDocumentoVenditeEntity.IdPrimaNota;

            if (tipoRiga == Enum.TipoRigaPrimaNota.CliFor)
            {
                // A CliFor row opens a single customer installment for the same four amounts.
                CreaScadenzaCliente(importoDare, importoDareVB, importoAvere, importoAvereVB);
            }
            if (tipoRiga == Enum.TipoRigaPrimaNota.Contropartita)
            {
                // A counter-entry row closes an installment. The closing amount is the dare side
                // when its VB amount is nonzero, otherwise the avere side.
                rigaContabileIntegrazione.TipoScadenzaCollegata = Enum.TipoRata.Chiusura;
                decimal oldImporto, oldImportoVB;
                if (rigaContabileIntegrazione.ImportoDareVB != 0)
                {
                    oldImporto = rigaContabileIntegrazione.ImportoDare;
                    oldImportoVB = rigaContabileIntegrazione.ImportoDareVB;
                }
                else
                {
                    oldImporto = rigaContabileIntegrazione.ImportoAvere;
                    oldImportoVB = rigaContabileIntegrazione.ImportoAvereVB;
                }

                // When the cost-center module is licensed, the target's existing CDC and commessa
                // movements are read. For each one with a nonzero header id, its creation method
                // is called with the target and that id. A missing movement or a zero id skips
                // that part.
                if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.CentriDiCosto))
                {
                    var movimentiAnaliticiCDCDettagliDataLayer = this.CreateDataLayer<MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer");
                    MovimentoAnaliticoCdc primaNotaMovimentoAnaliticoCDC = movimentiAnaliticiCDCDettagliDataLayer.Read_PrimaNota(mPrimaNotaDocumentoVenditeEntity.IdPrimaNota);
                    var idMovimentoAnaliticoTestaCDC = primaNotaMovimentoAnaliticoCDC?.Testa.IdMovCDC ?? 0;
                    if (idMovimentoAnaliticoTestaCDC != 0)
                    {
                        movimentiAnaliticiCDCDettagliDataLayer.CreaTestaMovimentoCdcDettagli(mPrimaNotaDocumentoVenditeEntity, idMovimentoAnaliticoTestaCDC);
                    }

                    var movimentiAnaliticiComDataLayer = this.CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
                    MovimentoAnaliticoCom primaNotaMovimentoAnaliticoCOM = movimentiAnaliticiComDataLayer.Read_PrimaNota(mPrimaNotaDocumentoVenditeEntity.IdPrimaNota);
                    var idMovimentoAnaliticoTestaCOM = primaNotaMovimentoAnaliticoCOM?.Testa.IdMovCommessa ?? 0;
                    if (idMovimentoAnaliticoTestaCOM != 0)
                    {
                        movimentiAnaliticiComDataLayer.CreaTestaMovimentoCom(mPrimaNotaDocumentoVenditeEntity, idMovimentoAnaliticoTestaCOM);
                    }
                }

                // Closes the target's first opening installment, such as the one the CliFor row
                // added earlier in this run. If there is none, nothing is closed.
                RigaScadenza rigaScadenza = mPrimaNotaDocumentoVenditeEntity.ScadenzeApertura.FirstOrDefault();
                if (rigaScadenza != null)
                {
                    ChiudiScadenza(mPrimaNotaDocumentoVenditeEntity.ScadenzeChiusura, rigaScadenza, oldImporto, oldImportoVB, Enum.TipologiaDocumento.PrimaNotaDefinitiva, -1, rigaContabileIntegrazione.IdRiga, tipoAnagrafica, rigaContabileIntegrazione.IdAnagrafica, mPrimaNotaDocumentoVenditeEntity.DataDocumento, mPrimaNotaDocumentoVenditeEntity.Divisa, mPrimaNotaDocumentoVenditeEntity.CambioEDI, "Autofattura Extra Cee");
                }
            }
        }

        /// <summary>
        /// Opens one customer installment: rata 1 with the temporary id -1, due on the document
        /// date, for the given amounts.
        /// </summary>
        private void CreaScadenzaCliente(decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB)
        {
            RigaScadenza scadenza = new RigaScadenza();
            scadenza.State = EntityState.Added;
            scadenza.TipoRata = Enum.TipoRata.Normale;
            scadenza.IdDocumento = mPrimaNotaDocumentoVenditeEntity.IdPrimaNota;
            scadenza.TipoDocumento = Enum.TipologiaDocumento.PrimaNotaDefinitiva;
            scadenza.IdScadenza = -1;
            scadenza.IdRiga = 1;
            scadenza.NumeroRata = 1;
            scadenza.NumeroDocumento = mPrimaNotaDocumentoVenditeEntity.NumeroDocumento;
            scadenza.DataDocumento = mPrimaNotaDocumentoVenditeEntity.DataDocumento;
            scadenza.DataScadenza = mPrimaNotaDocumentoVenditeEntity.DataDocumento;
            scadenza.ImportoModificato = false;
            scadenza.Divisa = mPrimaNotaDocumentoVenditeEntity.Divisa;
            scadenza.ImportoDare = importoDare;
            scadenza.ImportoDareVB = importoDareVB;
            scadenza.ImportoAvere = importoAvere;
            scadenza.ImportoAvereVB = importoAvereVB;
            scadenza.TipoAnagrafica = mPrimaNotaDocumentoVenditeEntity.TipoControparte;
            scadenza.IdAnagrafica = mPrimaNotaDocumentoVenditeEntity.IdAnagrafica;

            // Factory condizione di pagamento
            CondizionePagamentoRighe tipPag = AlbeTorCommon.GetCondizionePagamento(AlbeTor, mPrimaNotaDocumentoVenditeEntity.CondizionePagamento).Righe.FirstOrDefault();
            // The payment type comes from the first row of the target's payment condition. If that
            // condition has no rows, the fixed type 8 is used.
            if (tipPag != null)
            {
                scadenza.TipologiaPagamento = tipPag.IdTipologiaPagamento;
            }
            else
            {
                scadenza.TipologiaPagamento = 8;
            }
            mPrimaNotaDocumentoVenditeEntity.ScadenzeApertura.Add(scadenza);
        }

        /// <summary>
        /// Adds to righeChiusure a closure cloned from the opening installment. The closure goes on
        /// the opposite side: an opening with a nonzero VB dare is closed in avere, otherwise in
        /// dare. The closing amounts equal the side that was set.
        /// </summary>
        private void ChiudiScadenza(List<RigaScadenza> righeChiusure, RigaScadenza rigaApertura, decimal importoChiusura, decimal importoChiusuraVB, Enum.TipologiaDocumento tipoDocumento, int idScadenza, int idRiga, Enum.TipoAnagraficaOperativa tipoAnagrafica, int idAnagrafica, DateTime dataDocumento, string divisa, Cambio cambioScadenza, string annotazioni)
        {
            RigaScadenza rigaChiusura = rigaApertura.Clone() as RigaScadenza;
            if (rigaApertura.ImportoDareVB != 0)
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

            // The closure id is the negated row id, and its rata number counts the closures that
            // already share that id. Example: idRiga 3 gives IdScadenza -3, and with two such
            // closures present the new one becomes rata 3.
            rigaChiusura.IdScadenza = -idRiga;
            rigaChiusura.NumeroRata = (short)(righeChiusure.Count(a => a.IdScadenza == rigaChiusura.IdScadenza) + 1);
            rigaChiusura.TipoRata = Enum.TipoRata.Chiusura;
            // The closure links back to the opening through its id and rata number, and keeps the
            // opening's due date and document type as the old values.
            rigaChiusura.LinkApertura = rigaApertura.IdScadenza;
            rigaChiusura.RataApertura = rigaApertura.NumeroRata;
            rigaChiusura.IdDocumento = 0;
            rigaChiusura.IdRiga = idRiga;
            rigaChiusura.TipoAnagrafica = tipoAnagrafica;
            rigaChiusura.IdAnagrafica = idAnagrafica;
            rigaChiusura.DataScadenza = dataDocumento;
            rigaChiusura.TipoDocumento = tipoDocumento;
            rigaChiusura.Divisa = divisa;
            rigaChiusura.DataModificata = false;
            rigaChiusura.AnnotazioneModificata = false;
            // Only the amount is flagged as changed. Date, annotation and document fields are
            // flagged as unchanged, and both bank fields are reset to 0.
            rigaChiusura.ImportoModificato = true;
            rigaChiusura.RataDaInsoluto = false;
            rigaChiusura.DataDocumentoModificata = false;
            rigaChiusura.NumeroDocumentoModificato = false;
            rigaChiusura.BancaCliente = 0;
            rigaChiusura.BancaDitta = 0;
            rigaChiusura.Annotazioni = annotazioni;
            rigaChiusura.OldDataScadenza = rigaApertura.DataScadenza;
            rigaChiusura.OldTipoDocumento = rigaApertura.TipoDocumento;

            righeChiusure.Add(rigaChiusura);
        }
        #endregion
    }
}
