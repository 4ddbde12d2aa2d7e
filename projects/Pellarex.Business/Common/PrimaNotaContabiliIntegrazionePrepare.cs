/*
 * Fills a target ledger entry from a source document entry. The header is set first, then two VAT
 * rows, then `CalcolaTotali` runs. The customer row and the supplier row each carry the sum of the
 * source VAT lines' tax. The source's Totali row decides which side (Dare or Avere) each row
 * takes, and the two rows always land on opposite sides. Each row also appends a closing
 * instalment row to the target's `ScadenzeChiusura` list. The order matters: rows read the
 * causale, dates, currency and fixing from the target header, and the supplier closing copies its
 * `Partita` from the customer closing added just before it.
 */
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Scadenziario;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Pellarex.Common
{
    /// <summary>
    /// Derives from `DataLayerBase`, which supplies `AlbeTor` for the lookups below and
    /// `CreateDataLayer` for the analytic data layers.
    /// </summary>
    public class PrimaNotaContabiliIntegrazionePrepare : DataLayerBase
    {
        /// <summary>
        /// Placeholder instalment id. Both rows set it as `IdScadenza`, it is passed to
        /// `ChiudiScadenza`, and it is also given as the second argument when the header comment's
        /// `TextItem` is built.
        /// </summary>
        private const int ID_SCADENZA_DA_IMPOSTARE = -1;
        private const string ANNOTAZIONE = "Autofattura";

        /// <summary>
        /// Protected, so only derived classes create instances; `itemName` is passed unchanged to
        /// the base constructor.
        /// </summary>
        protected PrimaNotaContabiliIntegrazionePrepare(string itemName) : base(itemName)
        { }

        /// <summary>
        /// The caller supplies an already created target entity. The header must be prepared before
        /// the rows, because the rows read `CausaleContabile`, `DataRegistrazione`, `Divisa`,
        /// `Fixing` and the exercises from it. Totals are computed only after both rows exist.
        /// </summary>
        public void FillPrimaNotaContabileIntegrazioneEntity(PrimaNotaDocumentoEntity documentoSorgenteEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            this.PrepareTestaPrimaNotaContabile(documentoSorgenteEntity, primaNotaContabileEntity);
            this.PrepareRigheContabili(documentoSorgenteEntity, primaNotaContabileEntity);
            primaNotaContabileEntity.CalcolaTotali();
        }

        #region Helpers

        private void PrepareTestaPrimaNotaContabile(PrimaNotaDocumentoEntity primaNotaDocumentoEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            // The causale code is assigned first because it is looked up again at the `SetCausale`
            // call and used by the supplier row's counterpart-account lookup.
            primaNotaContabileEntity.CausaleContabile = "GC";
            primaNotaContabileEntity.DataRegistrazione = primaNotaDocumentoEntity.DataRegistrazione;
            primaNotaContabileEntity.DataDocumento = primaNotaDocumentoEntity.DataDocumento;
            primaNotaContabileEntity.DataCompetenzaContabile = primaNotaDocumentoEntity.DataCompetenzaContabile;
            // The target fixing is forced to 1. The customer row copies this value, whereas the
            // supplier row copies the source document's own `Fixing`.
            primaNotaContabileEntity.Fixing = 1;
            primaNotaContabileEntity.Divisa = primaNotaDocumentoEntity.Divisa;
            // The comment text embeds the source document number and the document date, formatted
            // with the current user's date format.
            primaNotaContabileEntity.Commento = new TextItem("Iva Autof. Doc.{0} del {1}", ID_SCADENZA_DA_IMPOSTARE, primaNotaDocumentoEntity.NumeroDocumento, primaNotaDocumentoEntity.DataDocumento.ToString(UserContext.Current.Data())).ToString();
            primaNotaContabileEntity.Proprieta = "DFPN";

            // The numbering is resolved from the registration date set just above and from the
            // entity's existing `CodiceNumerazione`.
            var numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(base.AlbeTor, TipologiaDocumento.ExtraCee, primaNotaContabileEntity.DataRegistrazione, TipoFamigliaDocumento.Contabile, TipoRegistro.Nessuno, primaNotaContabileEntity.CodiceNumerazione);
            // An entity in the Modified state keeps its protocol, so re-preparing an existing
            // entry does not renumber it. `Riferimento`, by contrast, is refreshed every time.
            if (primaNotaContabileEntity.EntityState != CardEntityState.Modified)
            {
                primaNotaContabileEntity.Protocollo = numerazioneDocumento.UltimoNumero;
            }
            primaNotaContabileEntity.Riferimento = numerazioneDocumento.Riferimento;

            primaNotaContabileEntity.CondizionePagamento = primaNotaDocumentoEntity.CondizionePagamento;
            primaNotaContabileEntity.SetCausale(AlbeTorCommon.GetCausaliContabili(base.AlbeTor, primaNotaContabileEntity.CausaleContabile), true);
            // Two exercises are resolved, one for the registration date and one for the competence
            // date, because these dates can fall in different years.
            primaNotaContabileEntity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(base.AlbeTor, primaNotaContabileEntity.DataRegistrazione));
            primaNotaContabileEntity.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(base.AlbeTor, primaNotaContabileEntity.DataCompetenzaContabile));
            primaNotaContabileEntity.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(base.AlbeTor));
            primaNotaContabileEntity.SetCambio(primaNotaDocumentoEntity.CambioEDI);
        }

        /// <summary>
        /// The customer row must be created before the supplier row. `ChiudiScadenzaNoApertura`
        /// copies `Partita` from the first Cliente closing row, and only `CreaRigaCliente` adds
        /// such a row.
        /// </summary>
        private void PrepareRigheContabili(PrimaNotaDocumentoEntity primaNotaDocumentoEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            CreaRigaCliente(primaNotaDocumentoEntity, primaNotaContabileEntity);
            CreaRigaFornitore(primaNotaDocumentoEntity, primaNotaContabileEntity);
        }

        /// <summary>
        /// Builds the supplier-side VAT row from the integration source anagraphic and posts the
        /// total source tax on the side opposite to the customer row. It then adds a closing row
        /// that is not linked to any source opening row.
        /// </summary>
        private void CreaRigaFornitore(PrimaNotaDocumentoEntity primaNotaDocumentoEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            decimal importoChiusura = default, importoChiusuraVB = default;
            // This is the first source row whose anagraphic matches the document's, or null if
            // none matches. It is only forwarded to the analytic method.
            var rigaAvere = primaNotaDocumentoEntity.GetRigheContabili<PrimaNotaRigaDocumento>().FirstOrDefault(r => r.IdAnagrafica == primaNotaDocumentoEntity.IdAnagrafica);
            // The row is added to the target right after creation, before its amounts are set. The
            // customer row, by contrast, is added only at the end of its method.
            var rigaContabile = (PrimaNotaRigaContabile)primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);

            rigaContabile.TipoRiga = TipoRigaPrimaNota.RepartoIva;
            // The anagraphic comes from `IdAnagraficaIntegrazioneSource` with type Nessuna. For
            // that reason the account is resolved through the counterpart lookup by causale and
            // registration date, not taken from a source row.
            rigaContabile.IdAnagrafica = primaNotaDocumentoEntity.IdAnagraficaIntegrazioneSource;
            rigaContabile.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            ContropartePrimaNotaResult contropartePrimaNotaResult = Pellarex.Contabilita.AlbeTorContabilita.GetContropartePrimaNotaResult(base.AlbeTor, TipoAnagraficaOperativa.Nessuna, rigaContabile.IdAnagrafica, primaNotaContabileEntity.CausaleContabile, primaNotaContabileEntity.DataRegistrazione);
            rigaContabile.CodiceConto = contropartePrimaNotaResult.Conto;
            rigaContabile.SetRigaContabileResult(Pellarex.Contabilita.AlbeTorContabilita.GetRigaContabileResult(base.AlbeTor, rigaContabile.CodiceConto, rigaContabile.TipoAnagrafica, rigaContabile.IdAnagrafica, primaNotaContabileEntity.DataCompetenzaContabile, primaNotaContabileEntity.DataRegistrazione));
            rigaContabile.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, rigaContabile.CodiceConto), primaNotaContabileEntity.GeneraMovimentoCommessa, primaNotaContabileEntity.GeneraMovimentoCentroDiCosto);
            rigaContabile.TipoScadenzaCollegata = TipoRata.Manuale;
            rigaContabile.IdScadenza = ID_SCADENZA_DA_IMPOSTARE;
            rigaContabile.GeneraScadenze = true;
            rigaContabile.CodiceDivisa = primaNotaDocumentoEntity.Divisa;
            rigaContabile.Fixing = primaNotaDocumentoEntity.Fixing;
            // Passed to `ChiudiScadenzaNoApertura` as `isFatturaRicevuta`. It stays true only when
            // this row is posted in Dare, which makes the closing row go to Dare as well.
            bool isDareNegativoContoContropartita = true;
            // Only the first Totali row of the source is examined. A nonzero `ImportoAvereVB`
            // there puts this row in Dare; a zero value, or no Totali row at all, puts it in
            // Avere. Example: two VAT lines with `Imposta` 10 and 12 and a Totali `ImportoAvereVB`
            // of 122 give `ImportoDare` 22 and Avere 0. With no VAT lines every sum is 0.
            if (primaNotaDocumentoEntity.GetRigheContabili().Where(a => a.TipoRiga == TipoRigaPrimaNota.Totali).FirstOrDefault() != null)
            {
                if (primaNotaDocumentoEntity.GetRigheContabili().Where(a => a.TipoRiga == TipoRigaPrimaNota.Totali).FirstOrDefault().ImportoAvereVB != decimal.Zero)
                {
                    rigaContabile.ImportoDare = primaNotaDocumentoEntity.RigheIva.Sum(r => r.Imposta);
                    rigaContabile.ImportoDareVB = primaNotaDocumentoEntity.RigheIva.Sum(r => r.ImpostaVB);
                    rigaContabile.ImportoAvere = decimal.Zero;
                    rigaContabile.ImportoAvereVB = decimal.Zero;
                    importoChiusura = rigaContabile.ImportoDare;
                    importoChiusuraVB = rigaContabile.ImportoDareVB;
                }
                else
                {
                    rigaContabile.ImportoDare = decimal.Zero;
                    rigaContabile.ImportoDareVB = decimal.Zero;
                    rigaContabile.ImportoAvere = primaNotaDocumentoEntity.RigheIva.Sum(r => r.Imposta);
                    rigaContabile.ImportoAvereVB = primaNotaDocumentoEntity.RigheIva.Sum(r => r.ImpostaVB);
                    importoChiusura = rigaContabile.ImportoAvere;
                    importoChiusuraVB = rigaContabile.ImportoAvereVB;
                    isDareNegativoContoContropartita = false;
                }
            }
            else
            {
                rigaContabile.ImportoDare = decimal.Zero;
                rigaContabile.ImportoDareVB = decimal.Zero;
                rigaContabile.ImportoAvere = primaNotaDocumentoEntity.RigheIva.Sum(r => r.Imposta);
                rigaContabile.ImportoAvereVB = primaNotaDocumentoEntity.RigheIva.Sum(r => r.ImpostaVB);
                importoChiusura = rigaContabile.ImportoAvere;
                importoChiusuraVB = rigaContabile.ImportoAvereVB;
                isDareNegativoContoContropartita = false;
            }

            // An id greater than zero means the target already exists, so the row is attached to
            // it. Otherwise the row keeps whatever default the created row has.
            if (primaNotaContabileEntity.IdPrimaNota > 0)
            {
                rigaContabile.IdPrimaNota = primaNotaContabileEntity.IdPrimaNota;
            }

            // Analytic movements for this row are generated only when the Intrastat module is
            // licensed.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Intrastat))
            {
                GeneraAnaliticaChiusuraClienteFornitore(primaNotaDocumentoEntity, primaNotaContabileEntity, rigaAvere, rigaContabile);
            }

            // The closing amount is whichever side was just filled. The link and the payment type
            // come from the source's integration instalment fields, and the anagraphic is the
            // integration source.
            ChiudiScadenzaNoApertura(primaNotaContabileEntity.ScadenzeChiusura, importoChiusura, importoChiusuraVB, TipologiaDocumento.ExtraCee, rigaContabile.IdRiga, primaNotaDocumentoEntity.DataDocumento, primaNotaContabileEntity.Divisa, "Autofattura Extra Cee", isDareNegativoContoContropartita, primaNotaDocumentoEntity.IdScadenzaIntegrazioneSource, primaNotaDocumentoEntity.TipoScadenzaIntegrazioneSource, rigaContabile.IdAnagrafica);
        }

        /// <summary>
        /// Builds the customer-side VAT row using the account of the matching source row. Its side
        /// mirrors the supplier row's, and it closes the source's first opening instalment.
        /// </summary>
        private void CreaRigaCliente(PrimaNotaDocumentoEntity primaNotaDocumentoEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
        {
            decimal importoChiusura = default, importoChiusuraVB = default;
            // This row is dereferenced for `CodiceConto`, so the source must contain a row whose
            // `IdAnagrafica` equals the document's, or the method throws.
            var rigaDare = primaNotaDocumentoEntity.GetRigheContabili<PrimaNotaRigaDocumento>().FirstOrDefault(r => r.IdAnagrafica == primaNotaDocumentoEntity.IdAnagrafica);
            var rigaCliente = (PrimaNotaRigaContabile)primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            rigaCliente.TipoRiga = TipoRigaPrimaNota.RepartoIva;
            rigaCliente.TipoAnagrafica = TipoAnagraficaOperativa.Cliente;
            rigaCliente.IdAnagrafica = primaNotaDocumentoEntity.IdAnagrafica;
            rigaCliente.CodiceConto = rigaDare.CodiceConto;
            rigaCliente.SetRigaContabileResult(Pellarex.Contabilita.AlbeTorContabilita.GetRigaContabileResult(base.AlbeTor, rigaCliente.CodiceConto, rigaCliente.TipoAnagrafica, rigaCliente.IdAnagrafica, primaNotaContabileEntity.DataCompetenzaContabile, primaNotaContabileEntity.DataRegistrazione));
            rigaCliente.TipoScadenzaCollegata = TipoRata.Manuale;
            rigaCliente.IdScadenza = ID_SCADENZA_DA_IMPOSTARE;
            rigaCliente.GeneraScadenze = true;
            // Currency and fixing come from the target header, so `Fixing` is 1 here. The supplier
            // row instead copies the source's values.
            rigaCliente.CodiceDivisa = primaNotaContabileEntity.Divisa;
            rigaCliente.Fixing = primaNotaContabileEntity.Fixing;
            rigaCliente.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, rigaCliente.CodiceConto), primaNotaContabileEntity.GeneraMovimentoCommessa, primaNotaContabileEntity.GeneraMovimentoCentroDiCosto);
            // This is the mirror of the supplier logic. A Totali row with nonzero `ImportoAvereVB`
            // puts the customer row in Avere; otherwise it goes in Dare. Example: tax 22 with no
            // Totali row gives Dare 22 here and Avere 22 on the supplier row.
            if (primaNotaDocumentoEntity.GetRigheContabili().Where(a => a.TipoRiga == TipoRigaPrimaNota.Totali).FirstOrDefault() != null)
            {
                if (primaNotaDocumentoEntity.GetRigheContabili().Where(a => a.TipoRiga == TipoRigaPrimaNota.Totali).FirstOrDefault().ImportoAvereVB != decimal.Zero)
                {
                    rigaCliente.ImportoAvere = primaNotaDocumentoEntity.RigheIva.Sum(r => r.Imposta);
                    rigaCliente.ImportoAvereVB = primaNotaDocumentoEntity.RigheIva.Sum(r => r.ImpostaVB);
                    rigaCliente.ImportoDare = decimal.Zero;
                    rigaCliente.ImportoDareVB = decimal.Zero;
                    importoChiusura = rigaCliente.ImportoAvere;
                    importoChiusuraVB = rigaCliente.ImportoAvereVB;
                }
                else
                {
                    rigaCliente.ImportoDare = primaNotaDocumentoEntity.RigheIva.Sum(r => r.Imposta);
                    rigaCliente.ImportoDareVB = primaNotaDocumentoEntity.RigheIva.Sum(r => r.ImpostaVB);
                    rigaCliente.ImportoAvere = decimal.Zero;
                    rigaCliente.ImportoAvereVB = decimal.Zero;
                    importoChiusura = rigaCliente.ImportoDare;
                    importoChiusuraVB = rigaCliente.ImportoDareVB;
                }
            }
            else
            {
                rigaCliente.ImportoDare = primaNotaDocumentoEntity.RigheIva.Sum(r => r.Imposta);
                rigaCliente.ImportoDareVB = primaNotaDocumentoEntity.RigheIva.Sum(r => r.ImpostaVB);
                rigaCliente.ImportoAvere = decimal.Zero;
                rigaCliente.ImportoAvereVB = decimal.Zero;
                importoChiusura = rigaCliente.ImportoDare;
                importoChiusuraVB = rigaCliente.ImportoDareVB;
            }

            if (primaNotaContabileEntity.IdPrimaNota > 0)
            {
                rigaCliente.IdPrimaNota = primaNotaContabileEntity.IdPrimaNota;
            }

            // Added only after amounts and `IdPrimaNota` are set, and before the closing row that
            // reads `IdRiga`.
            primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaCliente);
            // The first source opening instalment is cloned as the basis of the closing. The
            // source must therefore have at least one opening instalment, because a null value
            // reaches `Clone` inside `ChiudiScadenza`.
            ChiudiScadenza(primaNotaContabileEntity.ScadenzeChiusura, primaNotaDocumentoEntity.ScadenzeApertura.FirstOrDefault(), importoChiusura, importoChiusuraVB, TipologiaDocumento.ExtraCee, ID_SCADENZA_DA_IMPOSTARE, rigaCliente.IdRiga, rigaCliente.IdAnagrafica, primaNotaDocumentoEntity.DataDocumento, primaNotaContabileEntity.Divisa, primaNotaContabileEntity.CambioEDI, "Autofattura Extra Cee");
        }

        /// <summary>
        /// Creates or relinks cost-centre (CDC) and job (commessa) analytic movements for the
        /// supplier row. It reuses the analytic information attached to the integration source.
        /// </summary>
        private void GeneraAnaliticaChiusuraClienteFornitore(PrimaNotaDocumentoEntity primaNotaDocumentoEntity, PrimaNotaContabileEntity primaNotaContabileEntity, PrimaNotaRigaDocumento rigaContabileSource, PrimaNotaRigaContabile rigaContabile)
        {
            // Only one side of the row is nonzero, so the sum equals the row amount. Its sign
            // becomes negative for a Conto row in Dare or a Patrimoniale row in Avere; for
            // example, Conto with Dare 22 gives -22. Only the commessa movement uses this signed
            // value, while the CDC movement receives the Dare and Avere amounts separately.
            decimal importo = rigaContabile.ImportoDareVB + rigaContabile.ImportoAvereVB;
            if ((rigaContabile.SezioneBilancio == SezioneBilancio.Conto && rigaContabile.ImportoDareVB != 0) || (rigaContabile.SezioneBilancio == SezioneBilancio.Patrimoniale && rigaContabile.ImportoAvereVB != 0))
            {
                importo *= -1m;
            }

            MovimentiAnaliticiCDCDettagliDataLayer movimentiAnaliticiCDCDettagliDataLayer = base.CreateDataLayer<MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer");
            // Looks up any CDC movement already tied to this entry; an id of 0 means none was
            // found.
            MovimentoAnaliticoCdc meCDC = movimentiAnaliticiCDCDettagliDataLayer.Read_PrimaNota(primaNotaContabileEntity.IdPrimaNota);
            int idMeCDC = (meCDC != null) ? meCDC.Testa.IdMovCDC : 0;
            // When the analytic entry follows the general ledger, a CDC detail is added only if
            // recovery is enabled, source analytic info exists and the row generates CDC
            // movements. Otherwise an existing movement only has its header recreated via
            // `CreaTestaMovimentoCdcDettagli`.
            if (primaNotaContabileEntity.Impostazioni.ANASegueCOGE)
            {
                if (primaNotaContabileEntity.Impostazioni.RecuperaAnaCdcAperture && primaNotaDocumentoEntity.InfoAnaliticaIntegrazioneSource != null && rigaContabile.GeneraMovimentoAnaliticoCDC)
                {
                    movimentiAnaliticiCDCDettagliDataLayer.AddMovimentoAnaliticoCDCDettagli(primaNotaContabileEntity, rigaContabile.ImportoDareVB, rigaContabile.ImportoAvereVB, rigaContabile.CodiceConto, primaNotaDocumentoEntity.InfoAnaliticaIntegrazioneSource.CentroDiCosto, primaNotaDocumentoEntity.InfoAnaliticaIntegrazioneSource.Sottocentro, primaNotaDocumentoEntity.InfoAnaliticaIntegrazioneSource.ContoAnalitico, primaNotaDocumentoEntity.InfoAnaliticaIntegrazioneSource.CausaleAnalitica, primaNotaDocumentoEntity.InfoAnaliticaIntegrazioneSource.LineaProdotto, primaNotaDocumentoEntity.InfoAnaliticaIntegrazioneSource.LineaBusiness, rigaContabile.IdRiga, rigaContabile.SezioneBilancio, idMeCDC);
                }
            }
            else if (idMeCDC != 0) movimentiAnaliticiCDCDettagliDataLayer.CreaTestaMovimentoCdcDettagli(primaNotaContabileEntity, idMeCDC);


            MovimentiAnaliticiComDataLayer movimentiAnaliticiComDataLayer = base.CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
            // The commessa movement follows the same pattern. Here the branch depends on
            // `RecuperaAnaComAperture` alone, with no `ANASegueCOGE` check.
            MovimentoAnaliticoCom me = movimentiAnaliticiComDataLayer.Read_PrimaNota(primaNotaContabileEntity.IdPrimaNota);
            int idMe = (me != null) ? me.Testa.IdMovCommessa : 0;
            // With recovery enabled but no source commessa info, or when the row does not generate
            // commessa movements, nothing is added and no existing header is recreated.
            if (primaNotaContabileEntity.Impostazioni.RecuperaAnaComAperture)
            {
                if (primaNotaDocumentoEntity.InfoAnaliticaCOMIntegrazioneSource != null && rigaContabile.GeneraMovimentoAnaliticoCom)
                {
                    movimentiAnaliticiComDataLayer.AddMovimentoAnaliticoCom(primaNotaContabileEntity, importo, rigaContabile.CodiceConto, primaNotaDocumentoEntity.InfoAnaliticaCOMIntegrazioneSource.Commessa, primaNotaDocumentoEntity.InfoAnaliticaCOMIntegrazioneSource.Sottocommessa, primaNotaDocumentoEntity.InfoAnaliticaCOMIntegrazioneSource.ContoAnalitico, primaNotaDocumentoEntity.InfoAnaliticaCOMIntegrazioneSource.CausaleAnalitica, primaNotaDocumentoEntity.InfoAnaliticaCOMIntegrazioneSource.LineaProdotto, primaNotaDocumentoEntity.InfoAnaliticaCOMIntegrazioneSource.LineaBusiness, rigaContabile.IdRiga, rigaContabile.SezioneBilancio, idMe, primaNotaDocumentoEntity.InfoAnaliticaCOMIntegrazioneSource.TipoMovimento);
                }
            }
            else if (idMe != 0) movimentiAnaliticiComDataLayer.CreaTestaMovimentoCom(primaNotaContabileEntity, idMe);
        }

        /// <summary>
        /// Builds a closing instalment by cloning an opening one, so fields not overwritten below
        /// (`Partita` among them) are inherited from the opening. The clone is then redirected to
        /// the new target row and appended to `righeChiusure`.
        /// </summary>
        private void ChiudiScadenza(List<RigaScadenza> righeChiusure, RigaScadenza rigaApertura, decimal importoChiusura, decimal importoChiusuraVB, TipologiaDocumento tipoDocumento, int idScadenza, int idRiga, int idAnagrafica, DateTime dataDocumento, string divisa, Cambio cambioScadenza, string annotazioni)
        {
            RigaScadenza rigaChiusura = rigaApertura.Clone() as RigaScadenza;

            // The closing goes on the side opposite to the opening. An opening in Dare is closed
            // in Avere, and an opening with zero Dare is closed in Dare. `ImportoChiusura` repeats
            // the filled amount.
            if (rigaApertura.ImportoDareVB != decimal.Zero)
            {
                rigaChiusura.ImportoAvere = importoChiusura;
                rigaChiusura.ImportoAvereVB = importoChiusuraVB;
                rigaChiusura.ImportoDare = decimal.Zero;
                rigaChiusura.ImportoDareVB = decimal.Zero;
                rigaChiusura.ImportoChiusura = rigaChiusura.ImportoAvere;
                rigaChiusura.ImportoChiusuraVB = rigaChiusura.ImportoAvereVB;
            }
            else
            {
                rigaChiusura.ImportoDare = importoChiusura;
                rigaChiusura.ImportoDareVB = importoChiusuraVB;
                rigaChiusura.ImportoAvere = decimal.Zero;
                rigaChiusura.ImportoAvereVB = decimal.Zero;
                rigaChiusura.ImportoChiusura = rigaChiusura.ImportoDare;
                rigaChiusura.ImportoChiusuraVB = rigaChiusura.ImportoDareVB;
            }

            // A negative temporary id ties the closing to the target row; for example, `idRiga` 3
            // gives `IdScadenza` -3.
            rigaChiusura.IdScadenza = -idRiga;
            // The instalment number counts the closings already in the list with the same
            // temporary id, plus one. The first closing for a row therefore gets 1 and a second
            // one gets 2.
            rigaChiusura.NumeroRata = (short)(righeChiusure.Count(a => a.IdScadenza == rigaChiusura.IdScadenza) + 1);
            rigaChiusura.TipoRata = TipoRata.Manuale;
            // The link uses the opening's own id and instalment number, so the closing points back
            // to exactly the cloned instalment.
            rigaChiusura.LinkApertura = rigaApertura.IdScadenza;
            rigaChiusura.RataApertura = rigaApertura.NumeroRata;

            // The document id is reset to 0, and the row id is set to the target row instead of
            // the cloned source row.
            rigaChiusura.IdDocumento = 0;
            rigaChiusura.IdRiga = idRiga;

            // The anagraphic type is always Cliente here. `ChiudiScadenzaNoApertura` looks for
            // this type when it copies `Partita`.
            rigaChiusura.TipoAnagrafica = TipoAnagraficaOperativa.Cliente;
            rigaChiusura.IdAnagrafica = idAnagrafica;

            rigaChiusura.DataScadenza = dataDocumento;
            rigaChiusura.TipoDocumento = tipoDocumento;
            rigaChiusura.NumeroDocumento = string.Empty;

            rigaChiusura.Divisa = divisa;

            rigaChiusura.DataModificata = false;
            rigaChiusura.AnnotazioneModificata = false;
            // The amount is flagged as modified, while the date, annotation, document date and
            // number flags are cleared, and both bank fields are reset to 0.
            rigaChiusura.ImportoModificato = true;
            rigaChiusura.RataDaInsoluto = false;
            rigaChiusura.DataDocumentoModificata = false;
            rigaChiusura.NumeroDocumentoModificato = false;
            rigaChiusura.BancaCliente = 0;
            rigaChiusura.BancaDitta = 0;
            rigaChiusura.Annotazioni = annotazioni;

            // The opening's date and document type are kept in the Old fields, because
            // `DataScadenza` and `TipoDocumento` were overwritten above.
            rigaChiusura.OldDataScadenza = rigaApertura.DataScadenza;
            rigaChiusura.OldTipoDocumento = rigaApertura.TipoDocumento;
            righeChiusure.Add(rigaChiusura);
        }

        /// <summary>
        /// Builds a closing instalment from scratch rather than from an opening row. It links by id
        /// to the source's integration instalment and always uses instalment 1.
        /// </summary>
        private void ChiudiScadenzaNoApertura(List<RigaScadenza> righeChiusure, decimal importoChiusura, decimal importoChiusuraVB, TipologiaDocumento tipoDocumento, int idRiga, DateTime dataDocumento, string divisa, string annotazioni, bool isFatturaRicevuta, int idScadenzaApertura, short tipologiaPagamento, int anagrafica)
        {
            RigaScadenza rigaChiusura = new RigaScadenza();
            // False puts the closing in Avere and true puts it in Dare. The supplier method passes
            // true when its row is in Dare, so the closing follows the row's own side.
            if (!isFatturaRicevuta)
            {
                rigaChiusura.ImportoAvere = importoChiusura;
                rigaChiusura.ImportoAvereVB = importoChiusuraVB;
                rigaChiusura.ImportoChiusura = rigaChiusura.ImportoAvere;
                rigaChiusura.ImportoChiusuraVB = rigaChiusura.ImportoAvereVB;
            }
            else
            {
                rigaChiusura.ImportoDare = importoChiusura;
                rigaChiusura.ImportoDareVB = importoChiusuraVB;
                rigaChiusura.ImportoChiusura = rigaChiusura.ImportoDare;
                rigaChiusura.ImportoChiusuraVB = rigaChiusura.ImportoDareVB;
            }

            // Uses the same negative temporary id and per-row numbering as `ChiudiScadenza`.
            rigaChiusura.IdScadenza = -idRiga;
            rigaChiusura.NumeroRata = (short)(righeChiusure.Count(a => a.IdScadenza == rigaChiusura.IdScadenza) + 1);
            rigaChiusura.TipoRata = TipoRata.Manuale;
            rigaChiusura.LinkApertura = idScadenzaApertura;
            // The opening instalment number is fixed at 1, whatever the source instalment actually
            // contains.
            rigaChiusura.RataApertura = 1;
            rigaChiusura.IdRiga = idRiga;
            rigaChiusura.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            rigaChiusura.IdAnagrafica = anagrafica;
            // `Partita` is copied from the first Cliente closing already in the list, which is the
            // one `CreaRigaCliente` adds first. Without such a row, `Partita` keeps its default.
            if (righeChiusure.Where(a => a.TipoAnagrafica == TipoAnagraficaOperativa.Cliente).FirstOrDefault() != null)
            {
                rigaChiusura.Partita = righeChiusure.Where(a => a.TipoAnagrafica == TipoAnagraficaOperativa.Cliente).FirstOrDefault().Partita;
            }
            rigaChiusura.DataScadenza = dataDocumento;
            rigaChiusura.DataDocumento = dataDocumento;
            rigaChiusura.TipoDocumento = tipoDocumento;
            rigaChiusura.Divisa = divisa;
            rigaChiusura.Annotazioni = annotazioni;
            // The payment type comes from the caller's short argument, which the supplier method
            // takes from `TipoScadenzaIntegrazioneSource`.
            rigaChiusura.TipologiaPagamento = tipologiaPagamento;
            righeChiusure.Add(rigaChiusura);
        }
        #endregion
    }
}
