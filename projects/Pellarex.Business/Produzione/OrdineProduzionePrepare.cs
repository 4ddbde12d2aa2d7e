/*
 * Fills an OrdineProduzioneEntity in memory from one of three sources: a selected product with its
 * component lines, a requirements-analysis proposal, or a GeneraOrdineProdizione row. Each public
 * overload first stores its inputs and flags in instance fields. PrepareTestaOrdine then fills the
 * head together with its movement and evasion details. After that, the selection path copies the
 * given component lines and phases, while the other two paths explode the bill of materials and
 * add its lines, phases and optional note lines. Master data comes from the AlbeTor helper
 * classes, company parameters and direct SQL reads, and nothing here saves the entity.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.ProduzioneAvanzata;
using Pellarex.Qualita;

namespace Pellarex.Produzione
{
	/// <summary>
	/// The constructor is protected, so instances come only from derived classes, and the Prepare,
	/// EsplodeDistinta and FillRigheOrdine steps are virtual so those classes can override them.
	/// The fields below pass the inputs of the latest FillOrdineProduzioneEntity call to those
	/// steps. A later call overwrites most of them, so one call prepares one order.
	/// </summary>
	public class OrdineProduzionePrepare: DataLayerBase
	{
        // inizio chiamata da generazione ordini.
        protected OrdineProduzioneEntity mOrdineProduzioneEntity;
        /// <summary>
        /// The selected finished product for the selection paths. Its article, revision, dates,
        /// quantity, bill id and source document feed PrepareTestaOrdine. The proposal and
        /// GeneraOrdineProdizione overloads never assign this field.
        /// </summary>
        protected RigaDocumentoSelezioniMaster mRigaProdottoFinito;
        /// <summary>
        /// The component lines that PrepareLegamiOrdine copies one by one. Each entry becomes one
        /// order line and is matched to its movement details through Sequenza.
        /// </summary>
        protected List<RigaDocumentoSelezioniSlave> mRigheOrdine;
        /// <summary>
        /// The phase lines for PrepareFasiOrdine. Null means the phases are read from the database
        /// for the head's product and revision before they are copied.
        /// </summary>
        protected List<RigaFaseOrdineProduzione> mRigheFasi;
        /// <summary>
        /// The head movement details of the selection paths. PrepareTestaOrdine copies only those
        /// whose IdRiga equals the selected product's IdRiga.
        /// </summary>
        protected List<RigaDettaglioMovimentazioneBase> mDettagliMovimentazioneTesta;
        /// <summary>
        /// The head evasion details passed to the selection overloads. PrepareTestaOrdine builds
        /// the head evasion rows itself from the movement details.
        /// </summary>
        protected List<RigaDettaglioEvasioneCommon> mDettagliEvasioneTesta;
        /// <summary>
        /// The component movement details of the selection paths. PrepareLegamiOrdine attaches to
        /// each order line the details that have the same Sequenza.
        /// </summary>
        protected List<RigaDettaglioSlaveMovimentazioneGenerazioneOrdini> mDettagliMovimentazione;
        /// <summary>
        /// These hold the options of the current call. PrepareTestaOrdine copies WIP picking and
        /// the two consuntivo valuation flags onto the entity, and numbering and registration into
        /// its OpzioniDocumento.
        /// </summary>
        private bool mPrelievoWIP;
        private bool mValorizzaLegamiConsuntivo;
        private bool mValorizzaFasiConsuntivo;
        private bool mNumeraDocumento;
        private bool mRegistraDocumento;
        /// <summary>
        /// Only the proposal overload sets these two flags, and FillRigheOrdine reads them. The
        /// other overloads keep the value the instance already holds, which is false on a new
        /// instance.
        /// </summary>
        private bool mGeneraNoteRiferimentoDocumenti;
        private bool mGeneraNoteCollegateArticoli;

        /// <summary>
        /// Inizializza un nuovo OrdineProduzionePrepare
        /// </summary>
        protected OrdineProduzionePrepare(String itemName) : base(itemName) { }

        /// <summary>
        /// A shortcut for the selection path with the phases supplied. The single flag
        /// valorizzaLegamiConsuntivo is used for both the component and the phase consuntivo
        /// valuation.
        /// </summary>
        public void FillOrdineProduzioneEntity(OrdineProduzioneEntity ordineProduzioneEntity,
                                                RigaDocumentoSelezioniMaster rigaProdottoFinito, List<RigaDocumentoSelezioniSlave> righeOrdine, List<RigaFaseOrdineProduzione> righeFasi,
                                                List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneTesta, List<RigaDettaglioEvasioneCommon> dettagliEvasioneTesta,
                                                List<RigaDettaglioSlaveMovimentazioneGenerazioneOrdini> dettagliMovimentazione,
                                                Boolean prelievoWIP, Boolean valorizzaLegamiConsuntivo, Boolean numeraDocumento, Boolean registraDocumento)
        {
            FillOrdineProduzioneEntity(ordineProduzioneEntity, rigaProdottoFinito, righeOrdine, righeFasi, dettagliMovimentazioneTesta, dettagliEvasioneTesta, dettagliMovimentazione, prelievoWIP, valorizzaLegamiConsuntivo, valorizzaLegamiConsuntivo, numeraDocumento, registraDocumento);
        }

        /// <summary>
        /// The selection path with caller-supplied phases, marked as coming from quotes. The head
        /// is prepared first because the component lines read its WIP flag, causals, deposits and
        /// production start date. The lines come next, then the phases, which scale by the head's
        /// QuantitaDaProdurre and QuantitaRapportoDistinta. The entity totals are computed last.
        /// </summary>
        public void FillOrdineProduzioneEntity(OrdineProduzioneEntity ordineProduzioneEntity,
                                                RigaDocumentoSelezioniMaster rigaProdottoFinito, List<RigaDocumentoSelezioniSlave> righeOrdine, List<RigaFaseOrdineProduzione> righeFasi,
                                                List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneTesta, List<RigaDettaglioEvasioneCommon> dettagliEvasioneTesta,
                                                List<RigaDettaglioSlaveMovimentazioneGenerazioneOrdini> dettagliMovimentazione,
                                                Boolean prelievoWIP, Boolean valorizzaLegamiConsuntivo, Boolean valorizzaFasiConsuntivo, Boolean numeraDocumento, Boolean registraDocumento)
        {
            mOrdineProduzioneEntity = ordineProduzioneEntity;
            mRigaProdottoFinito = rigaProdottoFinito;
            mRigheOrdine = righeOrdine;
            mDettagliMovimentazioneTesta = dettagliMovimentazioneTesta;
            mDettagliEvasioneTesta = dettagliEvasioneTesta;
            mDettagliMovimentazione = dettagliMovimentazione;
            mPrelievoWIP = prelievoWIP;
            mValorizzaLegamiConsuntivo = valorizzaLegamiConsuntivo;
            mValorizzaFasiConsuntivo = valorizzaFasiConsuntivo;
            mNumeraDocumento = numeraDocumento;
            mRegistraDocumento = registraDocumento;
            // A null righeFasi here also makes PrepareFasiOrdine load the phases from the
            // database, the same as in the order-generation overload.
            mRigheFasi = righeFasi;
            
            // True selects the quote behaviour. The head comment names the quote number. The lines
            // do not receive the deposits' location settings or the automatic lot, serial and
            // variant settings of their articles.
            Boolean daPreventivi = true;

            // The quote path and the order-generation path run the same four steps. daPreventivi
            // is passed only to the head step and the line step.
            PrepareTestaOrdine(daPreventivi);
            PrepareLegamiOrdine(daPreventivi);
            PrepareFasiOrdine();
            // Totals are computed after every line and phase above has been added to the entity.
            mOrdineProduzioneEntity.CalcolaTotali();
        }

        /// <summary>
        /// A shortcut for the order-generation path. valorizzaLegamiConsuntivo is passed for both
        /// the component and the phase valuation flag.
        /// </summary>
        public void FillOrdineProduzioneEntity(OrdineProduzioneEntity ordineProduzioneEntity,
                                               RigaDocumentoSelezioniMaster rigaProdottoFinito,
                                               List<RigaDocumentoSelezioniSlave> righeOrdine,
                                               List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneTesta, List<RigaDettaglioEvasioneCommon> dettagliEvasioneTesta,
                                               List<RigaDettaglioSlaveMovimentazioneGenerazioneOrdini> dettagliMovimentazione,
                                               Boolean prelievoWIP, Boolean valorizzaLegamiConsuntivo, Boolean numeraDocumento, Boolean registraDocumento)
        {
            FillOrdineProduzioneEntity(ordineProduzioneEntity, rigaProdottoFinito, righeOrdine, dettagliMovimentazioneTesta, dettagliEvasioneTesta, dettagliMovimentazione, prelievoWIP, valorizzaLegamiConsuntivo, valorizzaLegamiConsuntivo, numeraDocumento, registraDocumento);
        }
        /// <summary>
        /// This is the order-generation path. mRigheFasi is reset here, so PrepareFasiOrdine
        /// reads the phases of this product from the database.
        /// </summary>
        public void FillOrdineProduzioneEntity(OrdineProduzioneEntity ordineProduzioneEntity,
                                               RigaDocumentoSelezioniMaster rigaProdottoFinito,
                                               List<RigaDocumentoSelezioniSlave> righeOrdine,
                                               List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneTesta, List<RigaDettaglioEvasioneCommon> dettagliEvasioneTesta,
                                               List<RigaDettaglioSlaveMovimentazioneGenerazioneOrdini> dettagliMovimentazione,
                                               Boolean prelievoWIP, Boolean valorizzaLegamiConsuntivo, Boolean valorizzaFasiConsuntivo, Boolean numeraDocumento, Boolean registraDocumento)
        {
            mOrdineProduzioneEntity = ordineProduzioneEntity;
            mRigaProdottoFinito = rigaProdottoFinito;
            mRigheOrdine = righeOrdine;
            mDettagliMovimentazioneTesta = dettagliMovimentazioneTesta;
            mDettagliEvasioneTesta = dettagliEvasioneTesta;
            mDettagliMovimentazione = dettagliMovimentazione;
            mPrelievoWIP = prelievoWIP;
            mValorizzaLegamiConsuntivo = valorizzaLegamiConsuntivo;
            mValorizzaFasiConsuntivo = valorizzaFasiConsuntivo;
            mNumeraDocumento = numeraDocumento;
            mRegistraDocumento = registraDocumento;
            mRigheFasi = null;

            // False gives the order-generation comment on the head and lets the lines carry the
            // full location, lot, serial and variant settings.
            Boolean daPreventivi = false;

            PrepareTestaOrdine(daPreventivi);
            PrepareLegamiOrdine(daPreventivi);
            PrepareFasiOrdine();
            mOrdineProduzioneEntity.CalcolaTotali();
        }

        /// <summary>
        /// A shortcut for the proposal path. valorizzaLegamiConsuntivo also becomes the phase
        /// valuation flag, and both note options are passed through unchanged.
        /// </summary>
        public void FillOrdineProduzioneEntity(OrdineProduzioneEntity ordineProduzioneEntity,
                                               RigaPropostaAnalisiFabbisogni rigaProdottoFinito,
                                               List<RigaPropostaAnalisiFabbisogniDettaglio> dettagliMovimentazioneTesta, List<RigaDettaglioEvasioneProduzione> dettagliEvasioneTesta,
                                               List<RigaDettaglioUtilizzatiInNettifica> righeDettagliUtilizzatiInNettifica,
                                               Boolean prelievoWIP, Boolean valorizzaLegamiConsuntivo, Boolean numeraDocumento, Boolean registraDocumento,
                                               Boolean generaNoteRiferimentoDocumenti, Boolean generaNoteCollegateArticoli)
        {
            FillOrdineProduzioneEntity(ordineProduzioneEntity, rigaProdottoFinito, dettagliMovimentazioneTesta, dettagliEvasioneTesta, righeDettagliUtilizzatiInNettifica, prelievoWIP, valorizzaLegamiConsuntivo, valorizzaLegamiConsuntivo, numeraDocumento, registraDocumento, generaNoteRiferimentoDocumenti, generaNoteCollegateArticoli);
        }

        /// <summary>
        /// The proposal path. Only the entity and the options are stored. The proposal data go to
        /// the head step and the explosion as arguments, so mRigaProdottoFinito, mRigheOrdine and
        /// the detail fields are not assigned here. Totals are computed inside FillRigheOrdine, not
        /// in this method.
        /// </summary>
        public void FillOrdineProduzioneEntity(OrdineProduzioneEntity ordineProduzioneEntity,
                                               RigaPropostaAnalisiFabbisogni rigaProdottoFinito,
                                               List<RigaPropostaAnalisiFabbisogniDettaglio> dettagliMovimentazioneTesta, List<RigaDettaglioEvasioneProduzione> dettagliEvasioneTesta,
                                               List<RigaDettaglioUtilizzatiInNettifica> righeDettagliUtilizzatiInNettifica,
                                               Boolean prelievoWIP, Boolean valorizzaLegamiConsuntivo, Boolean valorizzaFasiConsuntivo, Boolean numeraDocumento, Boolean registraDocumento,
                                               Boolean generaNoteRiferimentoDocumenti, Boolean generaNoteCollegateArticoli)
        {
            mOrdineProduzioneEntity = ordineProduzioneEntity;
            mPrelievoWIP = prelievoWIP;
            mValorizzaLegamiConsuntivo = valorizzaLegamiConsuntivo;
            mValorizzaFasiConsuntivo = valorizzaFasiConsuntivo;
            mNumeraDocumento = numeraDocumento;
            mRegistraDocumento = registraDocumento;
            mGeneraNoteRiferimentoDocumenti = generaNoteRiferimentoDocumenti;
            mGeneraNoteCollegateArticoli = generaNoteCollegateArticoli;

            // If the product is not a valid article, the head step returns without setting
            // anything. The explosion below still runs.
            PrepareTestaOrdine(rigaProdottoFinito, dettagliMovimentazioneTesta, dettagliEvasioneTesta);

            // The header line given to the explosion is obtained from the entity, and only after
            // the head fields have been set.
            RigaDocumentoBase rigaFittiziaTestaOrdine = mOrdineProduzioneEntity.PreparaRigaLegameTesta();
            // The proposal's configuration id selects the explosion overload that takes a
            // configuration.
            EsplodeDistinta(rigaFittiziaTestaOrdine, dettagliMovimentazioneTesta, rigaProdottoFinito.IdConfigurazione);
        }

        public void FillOrdineProduzioneEntity(OrdineProduzioneEntity ordineProduzioneEntity,
                                               GeneraOrdineProdizione rigaProdottoFinito,
                                               List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneTesta, List<RigaDettaglioEvasioneCommon> dettagliEvasioneTesta,
                                               Boolean prelievoWIP, Boolean valorizzaLegamiConsuntivo, Boolean numeraDocumento, Boolean registraDocumento)
        {
            FillOrdineProduzioneEntity(ordineProduzioneEntity, rigaProdottoFinito, dettagliMovimentazioneTesta, dettagliEvasioneTesta, prelievoWIP, valorizzaLegamiConsuntivo, valorizzaLegamiConsuntivo, numeraDocumento, registraDocumento);
        }

        /// <summary>
        /// The GeneraOrdineProdizione path. It works like the proposal path, but the row also
        /// supplies the valuation type and the explosion parameters. The note flags are not set
        /// here, so FillRigheOrdine uses whatever values the instance already holds.
        /// </summary>
        public void FillOrdineProduzioneEntity(OrdineProduzioneEntity ordineProduzioneEntity,
                                               GeneraOrdineProdizione rigaProdottoFinito,
                                               List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneTesta, List<RigaDettaglioEvasioneCommon> dettagliEvasioneTesta,
                                               Boolean prelievoWIP, Boolean valorizzaLegamiConsuntivo, Boolean valorizzaFasiConsuntivo, Boolean numeraDocumento, Boolean registraDocumento)
        {
            // As in the proposal path, only the entity and the options are stored in fields.
            mOrdineProduzioneEntity = ordineProduzioneEntity;
            mPrelievoWIP = prelievoWIP;
            mValorizzaLegamiConsuntivo = valorizzaLegamiConsuntivo;
            mValorizzaFasiConsuntivo = valorizzaFasiConsuntivo;
            mNumeraDocumento = numeraDocumento;
            mRegistraDocumento = registraDocumento;

            // An invalid product article makes the head step return early, and the explosion still
            // runs afterwards.
            PrepareTestaOrdine(rigaProdottoFinito, dettagliMovimentazioneTesta, dettagliEvasioneTesta);

            RigaDocumentoBase rigaFittiziaTestaOrdine = mOrdineProduzioneEntity.PreparaRigaLegameTesta();
            // The row is passed on so that the explosion can use its valuation type and the
            // production-family explosion parameters.
            EsplodeDistinta(rigaFittiziaTestaOrdine, dettagliMovimentazioneTesta, rigaProdottoFinito);
        }
        #region Prepara dati per il salvataggio

        /// <summary>
        /// Recomputes the entity totals. With ricalcolaCriterioSemplice false, which is the default
        /// FillRigheOrdine uses, the entity receives an empty ValoreUnitarioMaterialeResult.
        /// Raw-material unit values are read only when the flag is true and the valuation is
        /// UltimoCosto, CostoMedio, CostoStandard or CostoAcquisto.
        /// </summary>
        private void CalcolaTotali(Boolean ricalcolaCriterioSemplice = false)
        {
            var valoriMPTot = new ValoreUnitarioMaterialeResult();                
            if (ricalcolaCriterioSemplice)
            {
                if (mOrdineProduzioneEntity.TipoValorizzazioneProdottoFinito == TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCosto ||
                    mOrdineProduzioneEntity.TipoValorizzazioneProdottoFinito == TipoValorizzazioneProdottoFinitoSemilavorati.CostoMedio ||
                    mOrdineProduzioneEntity.TipoValorizzazioneProdottoFinito == TipoValorizzazioneProdottoFinitoSemilavorati.CostoStandard ||
                    mOrdineProduzioneEntity.TipoValorizzazioneProdottoFinito == TipoValorizzazioneProdottoFinitoSemilavorati.CostoAcquisto)
                {
                    // The lookup asks for MateriaPrima rows of the product's bill at its revision,
                    // valued by the order's valuation type, deposit and registration date.
                    valoriMPTot = AlbeTorProduzione.GetValoreUnitarioMateriale(AlbeTor,
                                                                                  TipoRigaLegameDistintaBase.MateriaPrima,
                                                                                  mOrdineProduzioneEntity.ProdottoFinito,
                                                                                  mOrdineProduzioneEntity.IdRevisioneProdottoFinito,
                                                                                  mOrdineProduzioneEntity.TipoValorizzazioneProdottoFinito,
                                                                                  mOrdineProduzioneEntity.Deposito, mOrdineProduzioneEntity.DataRegistrazione);
                }
            }
            // The result is handed to the entity's own CalcolaTotali, whether it was filled above
            // or left empty.
            mOrdineProduzioneEntity.CalcolaTotali(valoriMPTot);
        }

        /// <summary>
        /// Creates one component line per entry of mRigheOrdine, with IdRiga numbered 1, 2, 3 in
        /// list order. Movement details are matched to each line by Sequenza. An entry whose
        /// article is not valid is removed from RigheDocumento again and skipped, and later
        /// entries are still processed.
        /// </summary>
        protected virtual void PrepareLegamiOrdine(Boolean daPreventivi = false)
        {
            // Line ids start at 1 on each call, independent of any lines already in the entity.
            int newRigaLegamiId = 1;
            // Entries are handled in list order. A null mRigheOrdine makes the foreach throw, so
            // the selection overloads need a list, even if it is empty.
            foreach (RigaDocumentoSelezioniSlave riga in mRigheOrdine)
            {
                // Creo la riga di legame per l'articolo, con tutti i campi
                var rigaLeg = (RigaLegamiDocumentoOrdineProduzione)mOrdineProduzioneEntity.RigheDocumento.CreateRow();
                // The line is added before it is filled. Any early exit below must therefore
                // remove it from the document again.
                mOrdineProduzioneEntity.RigheDocumento.Add(rigaLeg);
                rigaLeg.IdDocumento = mOrdineProduzioneEntity.IdDocumento;
                // A zero Sequenza keeps the value the new row got from CreateRow, and any other
                // value is copied. The entry's Sequenza is used again later as the key for finding
                // this line's movement details.
                rigaLeg.Sequenza = riga.Sequenza == 0 ? rigaLeg.Sequenza : riga.Sequenza;
                rigaLeg.IdRiga = newRigaLegamiId;
                // For Articolo entries, the line type is derived from the article's production
                // type through UtilityGestionale.ArticoloProduzioneToLegame. Other entry types are
                // copied as they are. The checks below still test the entry's own TipoFiglio, not
                // the derived one.
                if (riga.TipoFiglio == TipoRigaLegameDistintaBase.Articolo)
                {
                    // The article record is cast to ProdottiOperativi to reach its
                    // TipoArticoloProduzione.
                    ProdottiOperativi prodOper1 = (ProdottiOperativi)AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, riga.Articolo);
                    rigaLeg.TipoFiglio = UtilityGestionale.ArticoloProduzioneToLegame(prodOper1.TipoArticoloProduzione);
                }
                else rigaLeg.TipoFiglio = riga.TipoFiglio;

                // Se non e' un articolo l'articolo stringa e' nullo quindi Descrizione nota
                if (riga.TipoFiglio == TipoRigaLegameDistintaBase.Articolo)
                {
                    // Articolo entries take their description from the article master. All other
                    // entries keep the description they carry.
                    rigaLeg.Descrizione = AlbeTorCommon.GetProdottiArticoli(AlbeTor, riga.Articolo).Descrizione;
                }
                else
                {
                    rigaLeg.Descrizione = riga.Descrizione;
                }

                // Every entry except a note needs a valid article, and that includes Lavorazione
                // entries. Quantities, prices, deposits, causals, lots and serials are filled from
                // the entry and the article master.
                if (riga.TipoFiglio != TipoRigaLegameDistintaBase.Nota)
                {
                    var articoliDoc = AlbeTorCommon.GetProdottiArticoli(AlbeTor, riga.Articolo);
                    // An invalid article skips only this entry, and its partly filled line is
                    // removed.
                    if (!articoliDoc.IsValid)
                    {
                        mOrdineProduzioneEntity.RigheDocumento.Remove(rigaLeg);
                        continue;
                    }

                    rigaLeg.Articolo = riga.Articolo;
                    rigaLeg.UnitaMisura = riga.UnitaMisura;
                    // Quantita and QuantitaBase take the quantity to produce in the entry's unit
                    // and in the base unit, and the conversion factors are copied alongside.
                    rigaLeg.Quantita = riga.QuantitaDaProdurre;
                    rigaLeg.UnitaMisuraBase = riga.UnitaMisuraBase;
                    rigaLeg.QuantitaBase = riga.QuantitaDaProdurreBase;
                    rigaLeg.FattoreConversione = riga.FattoreConversione;
                    rigaLeg.FattoreConversioneVariabile = riga.FattoreConversioneVariabile;
                    rigaLeg.ValoreUnitario = riga.ValoreUnitario;
                    // A first total is quantity times unit value, for example 4 × 2.50 = 10.00.
                    // CalcolaTotaleRigaLegame is called on the line again at the end of the loop.
                    rigaLeg.Totale = rigaLeg.Quantita * rigaLeg.ValoreUnitario;
                    rigaLeg.TipoValorizzazione = riga.TipoValorizzazione;
                    rigaLeg.TipoProvenienza = riga.Provenienza;
                    rigaLeg.RigaImportata = false;
                    rigaLeg.IdRigaFase = riga.IdRigaFase;
                    rigaLeg.Nota = riga.Nota;


                    // Material lines receive movement data. Lavorazione entries skip the usage
                    // date, deposits, causals and scrap.
                    if (riga.TipoFiglio != TipoRigaLegameDistintaBase.Lavorazione)
                    {
                        // La data presunta di utilizzo e' la data di inizio produzione
                        rigaLeg.DataPresuntoUtilizzo = mOrdineProduzioneEntity.DataPresuntoInizioProduzione;

                        // With WIP picking, Causale1 and Deposito1 come from the head's WIP load
                        // causal and WIP deposit, and Causale2 and Deposito2 come from the WIP
                        // unload causal and the source deposit. A causal or deposit that is not
                        // valid leaves its fields as CreateRow set them.
                        if (mOrdineProduzioneEntity.PrelievoWIP)
                        {
                            var causWIP = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, mOrdineProduzioneEntity.CausaleCaricoMPWIP);
                            if (causWIP.IsValid)
                            {
                                rigaLeg.Causale1 = causWIP.Causale;
                                rigaLeg.Causale1_MovimentoDaDepositoADeposito = causWIP.MovimentoDaDepositoADeposito;
                                rigaLeg.Causale1_FlagQtaDisponibile = causWIP.FlagQtaDisponibile;
                            }

                            var depWIP = AlbeTorCommon.GetDeposito(AlbeTor, mOrdineProduzioneEntity.DepositoWIP);
                            if (depWIP.IsValid)
                            {
                                rigaLeg.Deposito1 = depWIP.CodiceDeposito;
                                // In quotes only the deposit code is stored, without its location
                                // settings. The same rule holds for Deposito2 in both branches.
                                if (!daPreventivi)
                                {
                                    rigaLeg.Deposito1_GestisceUbicazioni = depWIP.GestisceUbicazioni;
                                    rigaLeg.Deposito1_NumeroCoordinate = depWIP.NumeroCoordinate;
                                    rigaLeg.Deposito1_UbicazioniFacoltative = depWIP.UbicazioniFacoltative;
                                }
                            }

                            var causScaricoWIP = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, mOrdineProduzioneEntity.CausaleScaricoPrelievoWIP);
                            if (causScaricoWIP.IsValid)
                            {
                                rigaLeg.Causale2 = causScaricoWIP.Causale;
                                rigaLeg.Causale2_MovimentoDaDepositoADeposito = causScaricoWIP.MovimentoDaDepositoADeposito;
                                rigaLeg.Causale2_FlagQtaDisponibile = causScaricoWIP.FlagQtaDisponibile;
                            }

                            // The source deposit is chosen in this order: the entry's
                            // DepositoProvenienza if not empty, else the article's
                            // DepositoProvenienza if not blank, else the head deposit. For
                            // example, an empty entry value and an article value of D2 give D2.
                            Deposito deposito = new Deposito();
                            if (!string.IsNullOrEmpty(riga.DepositoProvenienza))
                            {
                                deposito = AlbeTorCommon.GetDeposito(AlbeTor, riga.DepositoProvenienza);
                            }
                            else if (!string.IsNullOrWhiteSpace(articoliDoc.DepositoProvenienza))
                            {
                                deposito = AlbeTorCommon.GetDeposito(AlbeTor, articoliDoc.DepositoProvenienza);
                            }
                            else
                            {
                                deposito = AlbeTorCommon.GetDeposito(AlbeTor, mOrdineProduzioneEntity.Deposito);
                            }
                            if (deposito.IsValid)
                            {
                                rigaLeg.Deposito2 = deposito.CodiceDeposito;
                                if (!daPreventivi)
                                {
                                    rigaLeg.Deposito2_GestisceUbicazioni = deposito.GestisceUbicazioni;
                                    rigaLeg.Deposito2_NumeroCoordinate = deposito.NumeroCoordinate;
                                    rigaLeg.Deposito2_UbicazioniFacoltative = deposito.UbicazioniFacoltative;
                                }
                            }
                        }
                        else // Se non e' attivo prelievo WIP
                        {
                            // Without WIP picking, only Causale1 is set, from the head's
                            // CausaleScaricoVersamento. The source deposit chosen as above goes
                            // into Deposito2, and Deposito1 and Causale2 are not assigned.
                            var causaleScarVersamento = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, mOrdineProduzioneEntity.CausaleScaricoVersamento);

                            if (causaleScarVersamento.IsValid)
                            {
                                rigaLeg.Causale1 = causaleScarVersamento.Causale;
                                rigaLeg.Causale1_MovimentoDaDepositoADeposito = causaleScarVersamento.MovimentoDaDepositoADeposito;
                                rigaLeg.Causale1_FlagQtaDisponibile = causaleScarVersamento.FlagQtaDisponibile;
                            }

                            Deposito deposito = new Deposito();
                            if (!string.IsNullOrEmpty(riga.DepositoProvenienza))
                            {
                                deposito = AlbeTorCommon.GetDeposito(AlbeTor, riga.DepositoProvenienza);
                            }
                            else if (!string.IsNullOrWhiteSpace(articoliDoc.DepositoProvenienza))
                            {
                                deposito = AlbeTorCommon.GetDeposito(AlbeTor, articoliDoc.DepositoProvenienza);
                            }
                            else
                            {
                                deposito = AlbeTorCommon.GetDeposito(AlbeTor, mOrdineProduzioneEntity.Deposito);
                            }
                            if (deposito.IsValid)
                            {
                                rigaLeg.Deposito2 = deposito.CodiceDeposito;
                                if (!daPreventivi)
                                {
                                    rigaLeg.Deposito2_GestisceUbicazioni = deposito.GestisceUbicazioni;
                                    rigaLeg.Deposito2_NumeroCoordinate = deposito.NumeroCoordinate;
                                    rigaLeg.Deposito2_UbicazioniFacoltative = deposito.UbicazioniFacoltative;
                                }
                            }
                        }

                        // Every non-Lavorazione line also gets CausaleScaricoMateriePrime from the
                        // head's CausaleScaricoVersamento, whether or not WIP picking is on.
                        var causaleScaricoMP = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, mOrdineProduzioneEntity.CausaleScaricoVersamento);
                        if (causaleScaricoMP.IsValid)
                        {
                            rigaLeg.CausaleScaricoMateriePrime = causaleScaricoMP.Causale;
                            rigaLeg.CausaleScaricoMateriePrime_MovimentoDaDepositoADeposito = causaleScaricoMP.MovimentoDaDepositoADeposito;
                            rigaLeg.CausaleScaricoMateriePrime_FlagQtaDisponibile = causaleScaricoMP.FlagQtaDisponibile;
                        }

                        // Parametro riferito allo sfrido
                        if (AlbeTorCommon.GetParametriAziendaProduzione(this.AlbeTor).GestisciSfrido)
                        {
                            // A positive scrap percentage on the entry takes priority, and zero or
                            // a negative value falls back to the article's percentage. For
                            // example, entry 0 and article 3 give 3. Without GestisciSfrido in the
                            // company parameters, the field is not set.
                            if (riga.PercentualeSfrido > 0) rigaLeg.PercentualeSfrido = (Decimal)riga.PercentualeSfrido;
                            else rigaLeg.PercentualeSfrido = (Decimal)(articoliDoc.PercentualeSfrido);
                        }

                    } // fine legami <> Lavorazioni


                    // The lot and serial managed flags are always copied, Lavorazione entries
                    // included. The automatic settings and the numbering classes are copied only
                    // outside quotes.
                    rigaLeg.GestitoLotti = articoliDoc.GestitoLotti;
                    if (!daPreventivi)
                    {
                        rigaLeg.LottiAutomatici = articoliDoc.LottiAutomatici;
                        rigaLeg.ClasseNumerazioneLotti = articoliDoc.ClasseNumerazioneLotti;
                        // The lot class is read only for managed, automatic lots that have a
                        // non-blank class. It supplies the automatic load and unload flags.
                        if (rigaLeg.GestitoLotti && rigaLeg.LottiAutomatici && !string.IsNullOrWhiteSpace(rigaLeg.ClasseNumerazioneLotti))
                        {
                            ClasseNumerazioneLotti clsNL = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, rigaLeg.ClasseNumerazioneLotti);
                            rigaLeg.LottiCaricoAutomatico = clsNL.CaricoAutomatico;
                            rigaLeg.LottiScaricoAutomatico = clsNL.ScaricoAutomatico;
                        }
                    }

                    rigaLeg.GestitoMatricole = articoliDoc.GestitoMatricole;
                    if (!daPreventivi)
                    {
                        rigaLeg.MatricoleAutomatiche = articoliDoc.MatricoleAutomatiche;
                        rigaLeg.ClasseNumerazioneMatricole = articoliDoc.ClasseNumerazioneMatricole;
                        // The serial class is read whenever serials are managed, even when the
                        // class code is blank or serials are not automatic.
                        if (rigaLeg.GestitoMatricole)
                        {
                            ClasseNumerazioneMatricole clsNM = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, rigaLeg.ClasseNumerazioneMatricole);
                            rigaLeg.MatricoleCaricoAutomatico = clsNM.CaricoAutomatico;
                            rigaLeg.MatricoleScaricoAutomatico = clsNM.ScaricoAutomatico;
                        }
                    }

                    // The variant flag and the number of variants are copied only outside quotes.
                    if (!daPreventivi)
                    {
                        rigaLeg.GestitoVarianti = articoliDoc.GestitoVarianti;
                        rigaLeg.NumeroVarianti = articoliDoc.NumeroVarianti;
                    }

                    // If the entry has no unit, both the unit and the base unit fall back to the
                    // article's base unit.
                    if (String.IsNullOrWhiteSpace(rigaLeg.UnitaMisura))
                    {
                        rigaLeg.UnitaMisura = articoliDoc.UnitaMisuraBase;
                        rigaLeg.UnitaMisuraBase = articoliDoc.UnitaMisuraBase;
                    }
                }
                // Lavorazione entries are then overwritten with cost data. The description and
                // unit value come from the cost record of the code, and quantity, base quantity
                // and factor are all set to 1 whatever the entry requested.
                if (riga.TipoFiglio == TipoRigaLegameDistintaBase.Lavorazione)
                {
                    // Vado a prendere le informazioni della fase
                    var prodLav = AlbeTorCommon.GetProdottiCosti(AlbeTor, riga.Articolo);
                    rigaLeg.TipoFiglio = riga.TipoFiglio;

                    rigaLeg.Articolo = riga.Articolo;
                    rigaLeg.Descrizione = prodLav.Descrizione;
                    rigaLeg.Quantita = 1;
                    rigaLeg.QuantitaBase = 1;
                    rigaLeg.FattoreConversione = 1;
                    rigaLeg.ValoreUnitario = prodLav.ValoreUnitario;
                }
                else if (riga.TipoFiglio == TipoRigaLegameDistintaBase.Nota)
                {
                    // Note entries keep only their type and description. No article is read for
                    // them, so an invalid code cannot remove a note.
                    rigaLeg.TipoFiglio = riga.TipoFiglio;
                    rigaLeg.Descrizione = riga.Descrizione;
                }

                // Preparo le righe dettaglio movimentazione
                RigaDettaglioMovimentazioneBase rigaDettMov = null;
                // Details are matched by Sequenza alone. An entry with Sequenza 0 therefore takes
                // every detail with Sequenza 0, and two entries that share a Sequenza get the same
                // details.
                IEnumerable<RigaDettaglioMovimentazioneBase> dettagliMov = mDettagliMovimentazione.Where(a => a.Sequenza == riga.Sequenza);

                // Each matched detail produces one movement detail and one evasion row on the
                // entity. A line with no match gets neither.
                foreach (RigaDettaglioMovimentazioneBase dettaglioMov in dettagliMov)
                {
                    // Preparo la riga dettaglio movimentazione
                    rigaDettMov = new RigaDettaglioMovimentazioneBase();
                    rigaDettMov.IdDocumento = mOrdineProduzioneEntity.IdDocumento;
                    rigaDettMov.IdRiga = rigaLeg.IdRiga;
                    // Detail, movement, link and filtered-row numbers are copied from the input
                    // unchanged. Only IdDocumento and IdRiga are replaced with this order's
                    // values.
                    rigaDettMov.NrDettaglio = dettaglioMov.NrDettaglio;
                    rigaDettMov.NrDettaglioMovimentazione = dettaglioMov.NrDettaglioMovimentazione;
                    rigaDettMov.NrDettaglioMovimentazioneLink = dettaglioMov.NrDettaglioMovimentazioneLink;
                    rigaDettMov.NrRigaDettaglioFiltrato = dettaglioMov.NrRigaDettaglioFiltrato;
                    rigaDettMov.Articolo = dettaglioMov.Articolo;
                    rigaDettMov.QtaDettaglio = dettaglioMov.QtaDettaglio;
                    rigaDettMov.QtaDettaglioBase = dettaglioMov.QtaDettaglioBase;
                    rigaDettMov.FattoreConversione = dettaglioMov.FattoreConversione;
                    rigaDettMov.IdLotto = dettaglioMov.IdLotto;
                    rigaDettMov.Lotto = dettaglioMov.Lotto;
                    rigaDettMov.IdMatricola = dettaglioMov.IdMatricola;
                    rigaDettMov.Matricola = dettaglioMov.Matricola;
                    rigaDettMov.IdCoordinataX = dettaglioMov.IdCoordinataX;
                    rigaDettMov.IdCoordinataY = dettaglioMov.IdCoordinataY;
                    rigaDettMov.IdCoordinataZ = dettaglioMov.IdCoordinataZ;
                    rigaDettMov.IdCoordinataW = dettaglioMov.IdCoordinataW;
                    rigaDettMov.IdVariante1 = dettaglioMov.IdVariante1;
                    rigaDettMov.IdVariante2 = dettaglioMov.IdVariante2;
                    rigaDettMov.IdVariante3 = dettaglioMov.IdVariante3;
                    rigaDettMov.IdVariante4 = dettaglioMov.IdVariante4;
                    rigaDettMov.IdVariante5 = dettaglioMov.IdVariante5;
                    rigaDettMov.Attributo = dettaglioMov.Attributo;
                    rigaDettMov.Commessa = dettaglioMov.Commessa;
                    rigaDettMov.SottoCommessa = dettaglioMov.SottoCommessa;
                    rigaDettMov.RigaSostituita = dettaglioMov.RigaSostituita;
                    rigaDettMov.DettaglioSostituzione = dettaglioMov.DettaglioSostituzione;
                    rigaDettMov.DettaglioFittizioDaImportazione = dettaglioMov.DettaglioFittizioDaImportazione;
                    // Precompilato is true for details that were not fictitious in the input.
                    rigaDettMov.Precompilato = !dettaglioMov.IsDettaglioFittizio;
                    // Detail number 1 takes the availability flag of Causale1, and any other
                    // detail number takes the flag of Causale2.
                    if (dettaglioMov.NrDettaglio == 1) rigaDettMov.FlagQtaDisponibile = rigaLeg.Causale1_FlagQtaDisponibile;
                    else rigaDettMov.FlagQtaDisponibile = rigaLeg.Causale2_FlagQtaDisponibile;

                    // Aggiungo il detaglio sulla testata dell'ordine
                    mOrdineProduzioneEntity.DettagliMovimentazione.Add(rigaDettMov);

                    // Aggiungo il dettaglio sulla tabella del dettaglio evaso
                    RigaDettaglioEvasioneCommon dettaglioEvaso = new RigaDettaglioEvasioneCommon();
                    // Each movement detail gets a matching evasion row with evasion number 1 and
                    // zero links to a source document. Its quantities come from the copied detail.
                    dettaglioEvaso.IdRiga = rigaLeg.IdRiga;
                    dettaglioEvaso.NrDettaglioMovimentazione = dettaglioMov.NrDettaglioMovimentazione;
                    dettaglioEvaso.NrDettaglio = dettaglioMov.NrDettaglio;
                    dettaglioEvaso.NrDettaglioEvasione = 1;
                    dettaglioEvaso.NrDettaglioDocumentoCollegato = 0;
                    dettaglioEvaso.NrDettaglioMovimentazioneDocumentoCollegato = 0;
                    dettaglioEvaso.QtaDettaglio = rigaDettMov.QtaDettaglio;
                    dettaglioEvaso.QtaDettaglioBase = rigaDettMov.QtaDettaglioBase;

                    mOrdineProduzioneEntity.DettaglioEvasione.Add(dettaglioEvaso);
                }
                // Assegno lo state a tutti i dettagli aggiunti alla testata dell'ordine
                mOrdineProduzioneEntity.DettagliMovimentazione.ForEach(a => a.State = EntityState.Modified);
                // Like the movement details just above, this marks every evasion row already in
                // the entity on each pass, including the rows of earlier lines.
                mOrdineProduzioneEntity.DettaglioEvasione.ForEach(a => a.State = EntityState.Modified);

                // Calcolo il valore unitario e il totale della riga legame
                mOrdineProduzioneEntity.CalcolaTotaleRigaLegame(rigaLeg);

                // The id also advances for note lines, so ids follow the order of the lines
                // added from mRigheOrdine.
                newRigaLegamiId += 1;
            } // fine foreach righe ordine
        }

        /// <summary>
        /// Copies the phase list into the entity's phase rows and scales times, costs and
        /// quantities by phase type from per-unit values to the order quantity. Ids run 1, 2, 3 in
        /// list order.
        /// </summary>
        protected virtual void PrepareFasiOrdine()
        {
            RigaFaseOrdineProduzione rigaFase;

            // Phase ids start at 1 on each call, independent of any phases already in the entity.
            int newRigaFasiId = 1;
            // The phases are loaded here on first use, so the head's product, revision and
            // quantity must already be set.
            if (mRigheFasi == null)
                GetFasiProdottoFinito();

            // Phases are copied in list order. After a database read, that is the order in which
            // the query returned them.
            foreach (RigaFaseOrdineProduzione riga in mRigheFasi)
            {
                // Creo la riga fase. con tutti i campi
                rigaFase = (RigaFaseOrdineProduzione)mOrdineProduzioneEntity.GetRigheFasi<RigaFaseOrdineProduzione>().CreateRow();
                mOrdineProduzioneEntity.GetRigheFasi<RigaFaseOrdineProduzione>().Add(rigaFase);
                rigaFase.IdDocumento = mOrdineProduzioneEntity.IdDocumento;
                // A zero Sequenza is replaced by the running id, so the third phase gets Sequenza
                // 3.
                rigaFase.Sequenza = riga.Sequenza == 0 ? newRigaFasiId : riga.Sequenza;
                rigaFase.IdRiga = newRigaFasiId;
                // A blank description is taken from the Lavorazioni master record of the phase
                // code.
                rigaFase.Descrizione = string.IsNullOrWhiteSpace(riga.Descrizione) ? AlbeTorCommon.GetProdottiLavorazioni(AlbeTor, riga.CodiceFase).Descrizione : riga.Descrizione;
                rigaFase.TipoRiga = riga.TipoRiga;
                rigaFase.CodiceFase = riga.CodiceFase;
                // Every phase starts as NonIniziata with QuantitaLavorata 0, whatever state the
                // source phase had.
                rigaFase.StatoFase = StatoFaseProduzione.NonIniziata;
                rigaFase.RelazioneFasi = riga.RelazioneFasi;
                rigaFase.DeltaFase = riga.DeltaFase;
                rigaFase.QuantitaLavorata = 0;

                // Preparo la fase e lo stato dell'ordine
                switch (riga.TipoRiga)
                {
                    // External phases copy only the unit and the unit cost. Times and per-phase
                    // costs are not assigned for them.
                    case TipoFaseProduzione.Esterna:
                        rigaFase.UnitaMisura = riga.UnitaMisura;
                        rigaFase.CostoUnitario = riga.CostoUnitario;
                        break;
                    // Internal and setup phases both copy work centre, machine and staff. They
                    // differ only in how times and costs are scaled.
                    case TipoFaseProduzione.Interna:
                    case TipoFaseProduzione.Attrezzaggio:
                        rigaFase.CentroLavoro = riga.CentroLavoro;
                        rigaFase.Macchina = riga.Macchina;
                        rigaFase.Personale = riga.Personale;
                        if (riga.TipoRiga == TipoFaseProduzione.Interna)
                        {
                            // Internal times are per piece. They are multiplied by the order
                            // quantity and rounded away from zero to a whole number, so 2.5 × 3 =
                            // 7.5 becomes 8. Setup times are copied once, unscaled.
                            rigaFase.TempoManodoperaPreventivo = (int)Math.Round(riga.TempoManodoperaPreventivo * mOrdineProduzioneEntity.QuantitaDaProdurre, MidpointRounding.AwayFromZero);
                            rigaFase.TempoLavorazionePreventivo = (int)Math.Round(riga.TempoLavorazionePreventivo * mOrdineProduzioneEntity.QuantitaDaProdurre, MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            rigaFase.TempoManodoperaPreventivo = riga.TempoManodoperaPreventivo;
                            rigaFase.TempoLavorazionePreventivo = riga.TempoLavorazionePreventivo;
                        }

                        // With hourly costs, both internal and setup costs are multiplied by the
                        // order quantity. Otherwise internal costs are still multiplied, and only
                        // setup costs are copied unchanged. For example, a setup cost of 50 with
                        // 10 pieces gives 500 if hourly and 50 if not, so the query changes the
                        // result only for setup phases.
                        if (IsCostiOrari(riga.CodiceFase, riga.TipoRiga))
                        {
                            rigaFase.CostoManodoperaPreventivo = riga.CostoManodoperaPreventivo * mOrdineProduzioneEntity.QuantitaDaProdurre;
                            rigaFase.CostoLavorazionePreventivo = riga.CostoLavorazionePreventivo * mOrdineProduzioneEntity.QuantitaDaProdurre;
                        }
                        else if (riga.TipoRiga == TipoFaseProduzione.Interna)
                        {
                            rigaFase.CostoManodoperaPreventivo = riga.CostoManodoperaPreventivo * mOrdineProduzioneEntity.QuantitaDaProdurre;
                            rigaFase.CostoLavorazionePreventivo = riga.CostoLavorazionePreventivo * mOrdineProduzioneEntity.QuantitaDaProdurre;
                        }
                        else
                        {
                            rigaFase.CostoManodoperaPreventivo = riga.CostoManodoperaPreventivo;
                            rigaFase.CostoLavorazionePreventivo = riga.CostoLavorazionePreventivo;
                        }
                        break;
                }

                // Phase types other than these three get no quantity to work.
                switch (riga.TipoRiga)
                {
                    case TipoFaseProduzione.Esterna:
                        // The external quantity is scaled through the bill's ratio quantity. For
                        // example, 4 per 10 produced with 30 to produce gives 4 × 30 / 10 = 12, so
                        // QuantitaRapportoDistinta must be non-zero here.
                        rigaFase.QuantitaDaLavorare = riga.QuantitaDaLavorare * mOrdineProduzioneEntity.QuantitaDaProdurre / mOrdineProduzioneEntity.QuantitaRapportoDistinta;
                        break;

                    case TipoFaseProduzione.Interna:
                        // The internal quantity is per unit of product, without the ratio, so 2 ×
                        // 30 = 60.
                        rigaFase.QuantitaDaLavorare = riga.QuantitaDaLavorare * mOrdineProduzioneEntity.QuantitaDaProdurre;
                        break;

                    case TipoFaseProduzione.Attrezzaggio:
                        // Setup phases always get quantity 1, regardless of the order quantity.
                        rigaFase.QuantitaDaLavorare = 1;
                        break;
                }

                // The id advances for every phase, whatever its type.
                ++newRigaFasiId;
            }
        }
        /// <summary>
        /// Fills mRigheFasi with the phases of the head's product and revision. Both queries alias
        /// their columns to the same names, such as TipoRiga, QtaDaLavorare and TempoManPrev, and
        /// ExecuteRead reads those columns into RigaFaseOrdineProduzione rows.
        /// </summary>
        private void GetFasiProdottoFinito()
        {
            System.Text.StringBuilder sqlFasi = new System.Text.StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            ParametriAziendaMagazzino paramsMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
            // A product code that contains the company's GenerazioneArticoliSeparatore1 goes
            // through the PRDDistintaBaseStruttura procedure instead of a direct read of
            // PRDDistintaFasi. A blank separator always uses the direct read.
            if (!string.IsNullOrWhiteSpace(paramsMagazzino.GenerazioneArticoliSeparatore1) && mOrdineProduzioneEntity.ProdottoFinito.Contains(paramsMagazzino.GenerazioneArticoliSeparatore1))
            {
                // Only Fasi is requested, with every other row kind false. ConsideraLivelli is
                // true, LivelloDiEsplosione is 1, the configuration is 0, and scrap and validity
                // dates are off. The order quantity is passed as the bill quantity.
                DataParameters parStru = new DataParameters();
                parStru.Add(new DataParameter("Distinta", DataType.String, mOrdineProduzioneEntity.ProdottoFinito));
                parStru.Add(new DataParameter("IdRevisione", DataType.Int, mOrdineProduzioneEntity.IdRevisioneProdottoFinito));
                parStru.Add(new DataParameter("IdConfigurazione", DataType.Int, 0));
                parStru.Add(new DataParameter("QtaDistinta", DataType.Decimal, mOrdineProduzioneEntity.QuantitaDaProdurre));
                parStru.Add(new DataParameter("ConsideraPercentualiDiScarto", DataType.Boolean, false));
                parStru.Add(new DataParameter("ConsideraDateValidita", DataType.Boolean, false));
                // The current application date is passed as the processing date, even though
                // ConsideraDateValidita is false.
                parStru.Add(new DataParameter("DataElaborazione", DataType.Date, UserContext.Current.DataApplicazione));
                parStru.Add(new DataParameter("ProdottoFinito", DataType.Boolean, false));
                parStru.Add(new DataParameter("Semilavorati", DataType.Boolean, false));
                parStru.Add(new DataParameter("MateriePrime", DataType.Boolean, false));
                parStru.Add(new DataParameter("Servizi", DataType.Boolean, false));
                parStru.Add(new DataParameter("Note", DataType.Boolean, false));
                parStru.Add(new DataParameter("Costi", DataType.Boolean, false));
                parStru.Add(new DataParameter("Fasi", DataType.Boolean, true));
                parStru.Add(new DataParameter("StopEsplosione", DataType.Boolean, false));
                parStru.Add(new DataParameter("ConsideraLivelli", DataType.Boolean, true));
                parStru.Add(new DataParameter("LivelloDiEsplosione", DataType.Int, 1));
                parStru.Add(new DataParameter("TrasformaSemilavoratoNota", DataType.Boolean, false));
                parStru.Add(new DataParameter("TrasformaMateriaPrimaNota", DataType.Boolean, false));
                parStru.Add(new DataParameter("InternalCall", DataType.Boolean, false));

                // The procedure fills two temp tables, RigheLegami and RigheFasi, each keyed by
                // NrDistinta and OrdId. Index 1 selects the phases table.
                TempTable tmpTable = CreateTempTableSP<EsplosioneDistintaBaseRigheLegami, EsplosioneDistintaBaseRigheFasi>(new string[] { "RigheLegami", "RigheFasi" }, "PRDDistintaBaseStruttura", parStru, new string[] { "NrDistinta, OrdId", "NrDistinta, OrdId" })[1];
                sqlFasi.Clear();
                sqlFasi.Append("SELECT DF.CodPadre, DF.IdRevisione, DF.Sequenza, TipoRiga = DF.TipoFase, \r\n");
                sqlFasi.Append("                        CodFase = DF.CodiceFase, DF.Descrizione, CodUnMis = DF.UnitaMisura, QtaDaLavorare = DF.Quantita, \r\n");
                sqlFasi.Append("                        CostoUnit = DF.CostoUnitario, CodCentro = DF.CentroDiLavoro, CodMacchina = DF.Macchina, CodOperaio = DF.Operaio,  \r\n");
                sqlFasi.Append("                        TempoManPrev = DF.TempoManodopera, TempoLavPrev = DF.TempoLavorazione,  \r\n");
                sqlFasi.Append("                        CostoManPrev = DF.CostoManodopera, CostoLavPrev = DF.CostoLavorazione,  \r\n");
                sqlFasi.Append("                        DF.RelazioneFasi, DF.DataInizioValidita, DF.DataFineValidita, DF.DeltaFase\r\n");
                sqlFasi.Append("                        FROM " + tmpTable.TableName + " DF ");
                // The temp table is read whole, with no WHERE clause. Revision and quantity were
                // already supplied through the procedure's parameters.
                mRigheFasi = db.ExecuteRead<List<RigaFaseOrdineProduzione>>(sqlFasi.ToString());
            }
            else
            {
                DataParameters parSelectAttr = new DataParameters();
                parSelectAttr.Add(new DataParameter("CodPadre", DataType.String, mOrdineProduzioneEntity.ProdottoFinito));
                parSelectAttr.Add(new DataParameter("IdRevisione", DataType.Int, mOrdineProduzioneEntity.IdRevisioneProdottoFinito));

                sqlFasi.Clear();
                // The direct read takes phases whose revision range covers the requested revision.
                // A row qualifies if it starts at or before that revision and its end revision is
                // 0 or greater than it. For revision 3, rows 2 to 4 and 1 to 0 qualify, and 2 to 3
                // does not. Validity dates are read but not used as a filter.
                sqlFasi.Append(@"SELECT DF.CodFase,
                              DF.CodPadre,
                              DF.IdRevisione,
                              DF.Sequenza,
                              DF.TipoFase AS TipoRiga,
                              DF.CodFase, 
                              DF.Descrizione,
                              DF.CodUnMis,
                              DF.Qta As QtaDaLavorare,
                              DF.CostoUnit, 
                              DF.CodCentro,
                              DF.CodMacchina, 
                              DF.CodOperaio, 
                              DF.TempoMan As TempoManPrev,
                              DF.TempoLav As TempoLavPrev, 
                              DF.CostoMan As CostoManPrev, 
                              DF.CostoLav As CostoLavPrev, 
                              DF.RelazioneFasi,
                              DF.DataInizioValidita,
                              DF.DataFineValidita,
                              DF.DeltaFase  
                            FROM PRDDistintaFasi DF
                            WHERE DF.CodPadre = @CodPadre AND 
                               DF.IdRevisione <= @IdRevisione AND (DF.IdRevisioneFineValidita = 0 OR DF.IdRevisioneFineValidita > @IdRevisione)");
                mRigheFasi = db.ExecuteRead<List<RigaFaseOrdineProduzione>>(sqlFasi.ToString(), parSelectAttr);
            }
        }

        /// <summary>
        /// Reads the CostiOrari flag of a phase code, from PRDFasi for internal phases and from
        /// PRDFasiAttrezzaggio for setup phases. Any other type, or a code with no row, gives
        /// false. If there are several rows, the first one decides.
        /// </summary>
        private Boolean IsCostiOrari(string codiceFase, TipoFaseProduzione tipoFase)
        {
            DataTable tableFase = new DataTable();
            Boolean costiOrari = false;
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            DataParameters parSelectFase = new DataParameters();
            parSelectFase.Add(new DataParameter("CodFase", DataType.String, codiceFase));
            if (tipoFase == TipoFaseProduzione.Interna)
            {
                sql.Clear();
                sql.Append("SELECT CostiOrari FROM PRDFasi WHERE CodFase = @CodFase");
                db.ExecuteRead(tableFase, sql.ToString(), parSelectFase);
            }
            if (tipoFase == TipoFaseProduzione.Attrezzaggio)
            {
                sql.Clear();
                sql.Append("SELECT CostiOrari FROM PRDFasiAttrezzaggio WHERE CodFase = @CodFase");
                db.ExecuteRead(tableFase, sql.ToString(), parSelectFase);
            }

            if (tableFase.Rows.Count > 0)
            {
                costiOrari = tableFase.Rows[0].GetField<Boolean>("CostiOrari");
            }

            return costiOrari;
        }

        /// <summary>
        /// Appends one note line whose reference text is built from the first head detail. Sequenza
        /// and IdRiga are each one above the current maximum, so maxima of 40 and 7 give 41 and 8.
        /// An order with no lines gets no note, and Max never runs on an empty collection.
        /// </summary>
        private void InserisciNoteRiferimento(List<RigaPropostaAnalisiFabbisogniDettaglio> dettagliMovimentazioneTesta)
        {
            if (mOrdineProduzioneEntity.RigheDocumento.Count > 0)
            {
                // The maxima of Sequenza and IdRiga are taken separately, so the note's two values
                // can come from different lines.
                int newSequenza = mOrdineProduzioneEntity.RigheDocumento.Max(a => a.Sequenza);
                int newRigaLegamiId = mOrdineProduzioneEntity.RigheDocumento.Max(a => a.IdRiga);

                RigaLegamiDocumentoOrdineProduzione rigaNotaRif = (RigaLegamiDocumentoOrdineProduzione)mOrdineProduzioneEntity.RigheDocumento.CreateRow();
                rigaNotaRif.Sequenza = newSequenza + 1;
                rigaNotaRif.IdRiga = newRigaLegamiId + 1;
                rigaNotaRif.TipoFiglio = TipoRigaLegameDistintaBase.Nota;
                rigaNotaRif.Descrizione = DeterminaNotaRiferimento(dettagliMovimentazioneTesta);
                mOrdineProduzioneEntity.RigheDocumento.Add(rigaNotaRif);
            }
        }

        /// <summary>
        /// Works the same as the overload above, but for head details of type
        /// RigaDettaglioMovimentazioneBase.
        /// </summary>
        private void InserisciNoteRiferimento(List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneTesta)
        {
            if (mOrdineProduzioneEntity.RigheDocumento.Count > 0)
            {
                int newSequenza = mOrdineProduzioneEntity.RigheDocumento.Max(a => a.Sequenza);
                int newRigaLegamiId = mOrdineProduzioneEntity.RigheDocumento.Max(a => a.IdRiga);

                RigaLegamiDocumentoOrdineProduzione rigaNotaRif = (RigaLegamiDocumentoOrdineProduzione)mOrdineProduzioneEntity.RigheDocumento.CreateRow();
                rigaNotaRif.Sequenza = newSequenza + 1;
                rigaNotaRif.IdRiga = newRigaLegamiId + 1;
                rigaNotaRif.TipoFiglio = TipoRigaLegameDistintaBase.Nota;
                rigaNotaRif.Descrizione = DeterminaNotaRiferimento(dettagliMovimentazioneTesta);
                mOrdineProduzioneEntity.RigheDocumento.Add(rigaNotaRif);
            }
        }

        /// <summary>
        /// Copies the notes attached to the linked customer-order row into the order as note lines.
        /// Only the first head detail decides: it must link to an OrdineDaCliente, and the order
        /// must already have lines. Sequenza and IdRiga are recomputed as maximum plus one for each
        /// note, so the added notes are numbered consecutively.
        /// </summary>
        private void InserisciNoteCollegateArticoli(List<RigaPropostaAnalisiFabbisogniDettaglio> dettagliMovimentazioneTesta)
        {
            if (dettagliMovimentazioneTesta[0].TipoDocumentoCollegato == TipologiaDocumento.OrdineDaCliente && mOrdineProduzioneEntity.RigheDocumento.Count > 0)
            {
                int idDocLink = dettagliMovimentazioneTesta[0].IdDocumentoCollegato;
                int idRigaLink = dettagliMovimentazioneTesta[0].IdRigaDocumentoCollegata;
                List<string> notaArtCollegate = GetNoteCollegate(idDocLink, idRigaLink);
                foreach (var nota in notaArtCollegate)
                {
                    // A note whose text already appears on a note line is skipped, so a duplicate
                    // in the fetched list is added once. The comparison is exact, so texts that
                    // differ only in case or spacing are both added.
                    if (mOrdineProduzioneEntity.GetRigheDocumento<RigaLegamiDocumentoOrdineProduzione>().Where(a => a.TipoFiglio == TipoRigaLegameDistintaBase.Nota && a.Descrizione == nota).Count() == 0)
                    {
                        int newSequenza = mOrdineProduzioneEntity.RigheDocumento.Max(a => a.Sequenza);
                        int newRigaLegamiId = mOrdineProduzioneEntity.RigheDocumento.Max(a => a.IdRiga);

                        RigaLegamiDocumentoOrdineProduzione rigaNotaRif = (RigaLegamiDocumentoOrdineProduzione)mOrdineProduzioneEntity.RigheDocumento.CreateRow();
                        rigaNotaRif.Sequenza = newSequenza + 1;
                        rigaNotaRif.IdRiga = newRigaLegamiId + 1;
                        rigaNotaRif.TipoFiglio = TipoRigaLegameDistintaBase.Nota;
                        rigaNotaRif.Descrizione = nota;
                        mOrdineProduzioneEntity.RigheDocumento.Add(rigaNotaRif);
                    }
                }
            }
        }

        /// <summary>
        /// Works the same as the overload above, but for head details of type
        /// RigaDettaglioMovimentazioneBase.
        /// </summary>
        private void InserisciNoteCollegateArticoli(List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneTesta)
        {
            if (dettagliMovimentazioneTesta[0].TipoDocumentoCollegato == TipologiaDocumento.OrdineDaCliente && mOrdineProduzioneEntity.RigheDocumento.Count > 0)
            {
                int idDocLink = dettagliMovimentazioneTesta[0].IdDocumentoCollegato;
                int idRigaLink = dettagliMovimentazioneTesta[0].IdRigaDocumentoCollegata;
                List<string> notaArtCollegate = GetNoteCollegate(idDocLink, idRigaLink);
                foreach (var nota in notaArtCollegate)
                {
                    if (mOrdineProduzioneEntity.GetRigheDocumento<RigaLegamiDocumentoOrdineProduzione>().Where(a => a.TipoFiglio == TipoRigaLegameDistintaBase.Nota && a.Descrizione == nota).Count() == 0)
                    {
                        int newSequenza = mOrdineProduzioneEntity.RigheDocumento.Max(a => a.Sequenza);
                        int newRigaLegamiId = mOrdineProduzioneEntity.RigheDocumento.Max(a => a.IdRiga);

                        RigaLegamiDocumentoOrdineProduzione rigaNotaRif = (RigaLegamiDocumentoOrdineProduzione)mOrdineProduzioneEntity.RigheDocumento.CreateRow();
                        rigaNotaRif.Sequenza = newSequenza + 1;
                        rigaNotaRif.IdRiga = newRigaLegamiId + 1;
                        rigaNotaRif.TipoFiglio = TipoRigaLegameDistintaBase.Nota;
                        rigaNotaRif.Descrizione = nota;
                        mOrdineProduzioneEntity.RigheDocumento.Add(rigaNotaRif);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Descrizione of ATTDocRighe rows with TipoRiga 3 whose LinkCodArtPadre equals
        /// the given row id within the given document. There is no ORDER BY, so the notes come back
        /// in database order. No match gives an empty list.
        /// </summary>
        private List<string> GetNoteCollegate(int idDocLink, int idRigaLink)
        {
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            DataParameters sqlParams = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();
            List<string> listaNote = new List<string>();
            DataTable tableNoteCollegate = new DataTable();

            sqlParams.Add(new DataParameter("IdDoc", DataType.Int, idDocLink));
            sqlParams.Add(new DataParameter("IdRiga", DataType.Int, idRigaLink));

            // The row id parameter is compared with LinkCodArtPadre, not with the row's own
            // IdRiga.
            sql.Append("SELECT Descrizione FROM ATTDocRighe \r\n");
            sql.Append("                           WHERE TipoRiga = 3 AND LinkCodArtPadre = @IdRiga AND IdDoc = @IdDoc");
            db.ExecuteRead(tableNoteCollegate, sql.ToString(), sqlParams);

            foreach (DataRow rowNoteCollegate in tableNoteCollegate.Rows)
            {
                listaNote.Add(rowNoteCollegate.GetField<String>("Descrizione"));
            }

            return listaNote;
        }

        /// <summary>
        /// Builds the reference text from the first head detail: "Rif. ", a label for the linked
        /// document type, then the number and row when found. For example, customer order 125, row
        /// 3 gives "Rif. Impegno Cliente Nr. 125 Riga Nr.3 " with a trailing space.
        /// </summary>
        private string DeterminaNotaRiferimento(List<RigaPropostaAnalisiFabbisogniDettaglio> dettagliMovimentazioneTesta)
        {
            StringBuilder notaRif = new StringBuilder();
            notaRif.Clear();
            notaRif.Append("Rif. ");
            // The label depends only on the first detail's linked document type. Later details are
            // not read.
            switch (dettagliMovimentazioneTesta[0].TipoDocumentoCollegato)
            {
                case TipologiaDocumento.OrdineDaCliente:
                    notaRif.Append("Impegno Cliente ");
                    break;

                case TipologiaDocumento.Pianificazione:
                    notaRif.Append("Piano MPS ");
                    break;

                case TipologiaDocumento.OrdineProduzione:
                    notaRif.Append("Ordine Produzione ");
                    break;

                // Any type not listed above gets this label. GetInfoDocumento builds no query for
                // such a type, so no number follows the label.
                default:
                    notaRif.Append("Approvvigionamento Scorte ");
                    break;
            }
            // The number lookup uses the linked document and row ids of the same first detail.
            System.Data.DataTable tableNumeroRigaDoc = GetInfoDocumento(dettagliMovimentazioneTesta[0].TipoDocumentoCollegato, dettagliMovimentazioneTesta[0].IdDocumentoCollegato, dettagliMovimentazioneTesta[0].IdRigaDocumentoCollegata);
            // The number and row are added only when a row came back and its NumeroDocumento is
            // not empty. NrRiga is read as a short.
            if (tableNumeroRigaDoc.Rows.Count > 0 && !String.IsNullOrEmpty(tableNumeroRigaDoc.Rows[0].GetField<String>("NumeroDocumento")))
            {
                notaRif.AppendFormat("Nr. {0} Riga Nr.{1} ", tableNumeroRigaDoc.Rows[0].GetField<String>("NumeroDocumento"), tableNumeroRigaDoc.Rows[0].GetField<short>("NrRiga").ToString());
            }

            return notaRif.ToString();
        }

        /// <summary>
        /// Works the same as the overload above, but for head details of type
        /// RigaDettaglioMovimentazioneBase.
        /// </summary>
        private string DeterminaNotaRiferimento(List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneTesta)
        {
            StringBuilder notaRif = new StringBuilder();
            notaRif.Clear();
            notaRif.Append("Rif. ");
            switch (dettagliMovimentazioneTesta[0].TipoDocumentoCollegato)
            {
                case TipologiaDocumento.OrdineDaCliente:
                    notaRif.Append("Impegno Cliente ");
                    break;

                case TipologiaDocumento.Pianificazione:
                    notaRif.Append("Piano MPS ");
                    break;

                case TipologiaDocumento.OrdineProduzione:
                    notaRif.Append("Ordine Produzione ");
                    break;

                default:
                    notaRif.Append("Approvvigionamento Scorte ");
                    break;
            }
            System.Data.DataTable tableNumeroRigaDoc = GetInfoDocumento(dettagliMovimentazioneTesta[0].TipoDocumentoCollegato, dettagliMovimentazioneTesta[0].IdDocumentoCollegato, dettagliMovimentazioneTesta[0].IdRigaDocumentoCollegata);
            if (tableNumeroRigaDoc.Rows.Count > 0 && !String.IsNullOrEmpty(tableNumeroRigaDoc.Rows[0].GetField<String>("NumeroDocumento")))
            {
                notaRif.AppendFormat("Nr. {0} Riga Nr.{1} ", tableNumeroRigaDoc.Rows[0].GetField<String>("NumeroDocumento"), tableNumeroRigaDoc.Rows[0].GetField<short>("NrRiga").ToString());
            }

            return notaRif.ToString();
        }

        /// <summary>
        /// Reads the number, date and row number of a linked document row. Customer orders come
        /// from ATTDocTeste and ATTDocRighe and are also filtered by document type. MPS plans
        /// return NumeroMPS as the number, and production orders return Sequenza as NrRiga.
        /// </summary>
        private System.Data.DataTable GetInfoDocumento(Pellarex.Enum.TipologiaDocumento tipoDocumento, int idDoc, int idRiga)
        {
            System.Data.DataTable docTable = new System.Data.DataTable();
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            DataParameters parGetInfoDoc = new DataParameters();
            // The TipoDocumento parameter is added for every type, but only the customer-order
            // query refers to it.
            parGetInfoDoc.Add(new DataParameter("TipoDocumento", DataType.String, tipoDocumento));
            parGetInfoDoc.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            parGetInfoDoc.Add(new DataParameter("IdRiga", DataType.Int, idRiga));

            sql.Clear();
            switch (tipoDocumento)
            {
                case TipologiaDocumento.OrdineDaCliente:
                    sql.Append("SELECT T.NumeroDocumento, T.DataDocumento, R.NrRiga FROM ATTDocTeste T INNER JOIN ATTDocRighe R ON T.IdDoc = R.IdDoc WHERE T.TipoDocumento = @TipoDocumento AND T.IdDoc = @IdDoc AND R.IdRiga = @IdRiga ");
                    break;
                case TipologiaDocumento.Pianificazione:
                    sql.Append("SELECT NumeroDocumento = T.NumeroMPS, DataDocumento =T.DataRegistrazione, R.NrRiga FROM PRDMPSTeste T INNER JOIN PRDMPSRighe R ON T.IdMPS = R.IdMPS WHERE T.IdMPS = @IdDoc AND R.IdRiga = @IdRiga ");
                    break;
                case TipologiaDocumento.OrdineProduzione:
                    sql.Append("SELECT T.NumeroDocumento, DataDocumento = T.DataRegistrazione, NrRiga = R.Sequenza FROM PRDDocTeste T INNER JOIN PRDDocRighe R ON T.IdDoc = R.IdDoc WHERE T.IdDoc = @IdDoc AND R.IdRiga = @IdRiga ");
                    break;
            }
            // A type without a query leaves the builder empty, so nothing is executed and an empty
            // table is returned.
            if (!string.IsNullOrEmpty(sql.ToString()))
            {
                db.ExecuteRead(docTable, sql.ToString(), parGetInfoDoc);
            }

            return docTable;
        }

        /// <summary>
        /// Fills the head from mRigaProdottoFinito and the company parameters. It then copies the
        /// matching head movement details, each with one evasion row that points back to the source
        /// document.
        /// </summary>
        protected virtual void PrepareTestaOrdine(Boolean daPreventivi)
        {            
            ParametriAziendaProduzione paramsA = AlbeTorCommon.GetParametriAziendaProduzione(this.AlbeTor);
            ParametriAziendaDistintaBase paramsADBase = AlbeTorCommon.GetParametriAziendaDistintaBase(this.AlbeTor);
            ProdottiArticoli prodottoPF = AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, mRigaProdottoFinito.Articolo);

            // If the product article is invalid, no head field is set and no head detail is
            // copied. The calling Fill overload still goes on to the lines and phases.
            if (!prodottoPF.IsValid)
                return;

            // Qui devo mettere tutti i campi obbligatori, perche' se non mi passano la riga, devo comunque dare la possibilita' all'utente di preparare un documento valido
            mOrdineProduzioneEntity.ProdottoFinito = mRigaProdottoFinito.Articolo;
            mOrdineProduzioneEntity.IdRevisioneProdottoFinito = mRigaProdottoFinito.IdRevisioneSemilavorato;
            // The registration date and the presumed production start both take the selection's
            // DataRegistrazione. Component lines later use the start date as their presumed usage
            // date.
            mOrdineProduzioneEntity.DataRegistrazione = mRigaProdottoFinito.DataRegistrazione;
            mOrdineProduzioneEntity.DataPresuntoInizioProduzione = mRigaProdottoFinito.DataRegistrazione;
            mOrdineProduzioneEntity.DataPresuntaConsegna = mRigaProdottoFinito.DataPresuntaConsegna;
            // PrepareFasiOrdine later uses QuantitaDaProdurre to scale internal times and costs
            // and the phase quantities.
            mOrdineProduzioneEntity.QuantitaDaProdurre = mRigaProdottoFinito.QuantitaDaProdurre;
            mOrdineProduzioneEntity.IdDocumentoCollegato = mRigaProdottoFinito.IdDocumento;
            mOrdineProduzioneEntity.StatoOrdine = StatoChiusuraDocumento.Aperto;
            mOrdineProduzioneEntity.DettagliMovimentazioneObbligatoriTestaOP = paramsA.DettagliMovimentazioneObbligatoriTestaOP;
            mOrdineProduzioneEntity.CaricaDettagliAutomaticiTestaOP = paramsA.CaricaDettagliAutomaticiTestaOP;

            // Se sto importando anche la distinta di primo livello, non devo commentarla.
            if (mRigaProdottoFinito.Livello == 0)
            {
                mOrdineProduzioneEntity.RigaImportata = true;
            }

            //Verifica che esista una distinta base per quell'articolo e suo valore di rapporto
            DataTable tableDBase = null;

            // The valuation type is the bill head's TipoValCostoPF when the selection names a
            // bill, the head is found and the value is not Nessuno. In every other case the
            // ParametriAziendaDistintaBase default is used.
            if (mRigaProdottoFinito.IdDistintaSemilavorato != 0)
            {
                tableDBase = GetDistintaBaseTesta(mRigaProdottoFinito.IdDistintaSemilavorato);
                if (tableDBase != null && tableDBase.Rows.Count > 0)
                {
                    TipoValorizzazioneProdottoFinitoSemilavorati tipoValProdFin = tableDBase.Rows[0].GetField<TipoValorizzazioneProdottoFinitoSemilavorati>("TipoValCostoPF");
                    if (tipoValProdFin != TipoValorizzazioneProdottoFinitoSemilavorati.Nessuno)
                    {
                        mOrdineProduzioneEntity.TipoValorizzazioneProdottoFinito = tipoValProdFin;
                    }
                    else
                    {
                        mOrdineProduzioneEntity.TipoValorizzazioneProdottoFinito = paramsADBase.TipoValorizzazioneProdottoFinito;
                    }
                }
                else
                {
                    mOrdineProduzioneEntity.TipoValorizzazioneProdottoFinito = paramsADBase.TipoValorizzazioneProdottoFinito;
                }
            }
            else
            {
                mOrdineProduzioneEntity.TipoValorizzazioneProdottoFinito = paramsADBase.TipoValorizzazioneProdottoFinito;
            }

            // The deposit is chosen in this order: a deposit already on the entity, then the bill
            // head's CodDepProvenienza, then the company's DepositoCaricoPF. DepositoDefault
            // copies the result.
            if (string.IsNullOrEmpty(mOrdineProduzioneEntity.Deposito) && tableDBase != null && tableDBase.Rows.Count > 0)
            {
                mOrdineProduzioneEntity.Deposito = tableDBase.Rows[0].GetField<String>("CodDepProvenienza");
            }
            if (string.IsNullOrEmpty(mOrdineProduzioneEntity.Deposito))
            {
                mOrdineProduzioneEntity.Deposito = paramsA.DepositoCaricoPF;
            }
            mOrdineProduzioneEntity.DepositoDefault = mOrdineProduzioneEntity.Deposito;

            // Location settings are copied only from a valid deposit. Otherwise they keep their
            // previous values.
            Deposito dep = AlbeTorCommon.GetDeposito(AlbeTor, mOrdineProduzioneEntity.Deposito);
            if (dep.IsValid)
            {
                mOrdineProduzioneEntity.Deposito_GestisceUbicazioni = dep.GestisceUbicazioni;
                mOrdineProduzioneEntity.Deposito_NumeroCoordinate = dep.NumeroCoordinate;
                mOrdineProduzioneEntity.Deposito_UbicazioniFacoltative = dep.UbicazioniFacoltative;
            }

            // QuantitaRapportoDistinta is set only from a bill head that was found, and otherwise
            // keeps its previous value. PrepareFasiOrdine divides external phase quantities by it.
            if (tableDBase != null && tableDBase.Rows.Count > 0)
            {
                mOrdineProduzioneEntity.QuantitaRapportoDistinta = tableDBase.Rows[0].GetField<Decimal>("QtaRapportoDistinta");
            }

            // Recupero i parametri globali del sistema
            FormatInfo userCtx = CurrentUserContext.Data(UserContext.Current);

            // The comment names the source, for example "Preventivo nr. 12 del " followed by the
            // registration date formatted with the current user's format settings.
            if (daPreventivi)
            {
                mOrdineProduzioneEntity.Commento = "Preventivo nr. " + mRigaProdottoFinito.NumeroDocumento + " del " + mRigaProdottoFinito.DataRegistrazione.ToString(userCtx);
            }
            else
            {
                mOrdineProduzioneEntity.Commento = "Generazione Ordini del " + mRigaProdottoFinito.DataRegistrazione.ToString(userCtx);
            }
            mOrdineProduzioneEntity.ClasseOrdine = paramsA.ClasseOrdine;

            // Preparo il resto dei campi
            var causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, paramsA.CausaleCaricoPF);
            // The finished-product load causal supplies the head causal and its two flags only
            // when it is valid.
            if (causale.IsValid)
            {
                mOrdineProduzioneEntity.CausaleMagazzino = causale.Causale;
                mOrdineProduzioneEntity.CausaleMagazzino_MovimentoDaDepositoADeposito = causale.MovimentoDaDepositoADeposito;
                mOrdineProduzioneEntity.CausaleMagazzino_FlagQtaDisponibile = causale.FlagQtaDisponibile;
            }

            // The WIP, scrap and raw-material causals and deposits are stored as codes.
            // PrepareLegamiOrdine resolves them again for each line.
            mOrdineProduzioneEntity.CausaleCaricoMPWIP = paramsA.CausaleCaricoMPWIP;
            mOrdineProduzioneEntity.DepositoWIP = paramsA.DepositoWIP;
            mOrdineProduzioneEntity.CausaleCaricoSfrido = paramsA.CausaleCaricoSfrido;
            mOrdineProduzioneEntity.DepositoCaricoSfrido = paramsA.DepositoCaricoSfrido;
            mOrdineProduzioneEntity.CausaleScaricoVersamento = paramsA.CausaleScaricoMP;
            mOrdineProduzioneEntity.CausaleScaricoPrelievoWIP = paramsA.CausaleScaricoMPWIP;

            // The analytic job fields are assigned only when the Analitica module is licensed.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                mOrdineProduzioneEntity.CausaleAnaliticaCommessa = mRigaProdottoFinito.CausaleAnalitica;
                mOrdineProduzioneEntity.Commessa = mRigaProdottoFinito.Commessa;
                mOrdineProduzioneEntity.SottoCommessa = mRigaProdottoFinito.SottoCommessa;
                mOrdineProduzioneEntity.GeneraAnaliticaComPrelVers = paramsA.GeneraAnaliticaComPrelVers;
            }

            // The options stored by the Fill overload are copied onto the entity here.
            mOrdineProduzioneEntity.PrelievoWIP = mPrelievoWIP;
            mOrdineProduzioneEntity.ValorizzaConsuntivoMP = mValorizzaLegamiConsuntivo;
            mOrdineProduzioneEntity.ValorizzaConsuntivoFasi = mValorizzaFasiConsuntivo;
            mOrdineProduzioneEntity.OpzioniDocumento.NumeraDocumento = mNumeraDocumento;
            mOrdineProduzioneEntity.OpzioniDocumento.RegistraDocumento = mRegistraDocumento;

            // The order's lot, serial and variant settings follow the finished product's article.
            // The class rules are the same as on component lines: the lot class only for managed
            // automatic lots with a class, and the serial class whenever serials are managed.
            ProdottiArticoli articoli = prodottoPF;
            mOrdineProduzioneEntity.GestitoLotti = articoli.GestitoLotti;
            mOrdineProduzioneEntity.LottiAutomatici = articoli.LottiAutomatici;
            mOrdineProduzioneEntity.ClasseNumerazioneLotti = articoli.ClasseNumerazioneLotti;
            if (mOrdineProduzioneEntity.GestitoLotti && mOrdineProduzioneEntity.LottiAutomatici && !string.IsNullOrWhiteSpace(mOrdineProduzioneEntity.ClasseNumerazioneLotti))
            {
                ClasseNumerazioneLotti clsNL = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, mOrdineProduzioneEntity.ClasseNumerazioneLotti);
                mOrdineProduzioneEntity.LottiCaricoAutomatico = clsNL.CaricoAutomatico;
                mOrdineProduzioneEntity.LottiScaricoAutomatico = clsNL.ScaricoAutomatico;
            }
            mOrdineProduzioneEntity.GestitoMatricole = articoli.GestitoMatricole;
            mOrdineProduzioneEntity.MatricoleAutomatiche = articoli.MatricoleAutomatiche;
            mOrdineProduzioneEntity.ClasseNumerazioneMatricole = articoli.ClasseNumerazioneMatricole;
            if (mOrdineProduzioneEntity.GestitoMatricole)
            {
                ClasseNumerazioneMatricole clsNM = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, mOrdineProduzioneEntity.ClasseNumerazioneMatricole);
                mOrdineProduzioneEntity.MatricoleCaricoAutomatico = clsNM.CaricoAutomatico;
                mOrdineProduzioneEntity.MatricoleScaricoAutomatico = clsNM.ScaricoAutomatico;
            }
            mOrdineProduzioneEntity.GestitoVarianti = articoli.GestitoVarianti;
            mOrdineProduzioneEntity.NumeroVarianti = articoli.NumeroVarianti;

            mOrdineProduzioneEntity.RigaImportata = true;
            mOrdineProduzioneEntity.OpzioniDocumento.NumeraDocumento = true;
            mOrdineProduzioneEntity.OpzioniDocumento.RegistraDocumento = true;

            mOrdineProduzioneEntity.SetParametriDistintaBase(paramsADBase);

            // Inserisco il num riga documento collegato e il tipo documento collegato che devono esserci sempre, anche se il numero/data documento collegato
            //   lo riservo per l'entity del documento finale che lo stampa.
            mOrdineProduzioneEntity.TipoDocumentoCollegato = mRigaProdottoFinito.TipoDocumento;

            //Piano pianificazione (impegni clienti)
            RigaDettaglioMovimentazioneBase rigaDettMov = null;
            foreach (RigaDettaglioMovimentazioneBase dettaglioMov in mDettagliMovimentazioneTesta.Where(a => a.IdRiga == mRigaProdottoFinito.IdRiga))
            {
                // Preparo la riga dettaglio movimentazione
                rigaDettMov = new RigaDettaglioMovimentazioneBase();

                // Key, article, flag and state fields are excluded from the bulk copy and are
                // assigned explicitly below.
                List<string> fieldsToIgnore = new List<string>();
                fieldsToIgnore.Add("TipoDocumento");
                fieldsToIgnore.Add("IdDocumento");
                fieldsToIgnore.Add("IdRiga");
                fieldsToIgnore.Add("NrDettaglio");
                fieldsToIgnore.Add("NrDettaglioMovimentazione");
                fieldsToIgnore.Add("Articolo");
                fieldsToIgnore.Add("FlagQtaDisponibile");
                fieldsToIgnore.Add("DettaglioFittizioDaImportazione");
                fieldsToIgnore.Add("Precompilato");
                fieldsToIgnore.Add("State");

                // EntityMapper.Copy fills the remaining fields from the input. The assignments
                // after it overwrite any field it also filled.
                EntityMapper.Copy(dettaglioMov, rigaDettMov, fieldsToIgnore);

                rigaDettMov.Articolo = dettaglioMov.Articolo;
                rigaDettMov.IdDocumento = mOrdineProduzioneEntity.IdDocumento;
                rigaDettMov.IdRiga = 1;
                rigaDettMov.NrDettaglio = 1;
                rigaDettMov.NrDettaglioMovimentazione = dettaglioMov.NrDettaglioMovimentazione;
                // The quantity is stored in the base unit with a factor of 1. For example, 2 boxes
                // of 12, with a base quantity of 24, give QtaDettaglio 24.
                rigaDettMov.QtaDettaglio = dettaglioMov.QtaDettaglioBase;
                rigaDettMov.QtaDettaglioBase = dettaglioMov.QtaDettaglioBase;
                rigaDettMov.FattoreConversione = 1;
                rigaDettMov.IdLotto = dettaglioMov.IdLotto;
                rigaDettMov.Lotto = dettaglioMov.Lotto;
                rigaDettMov.IdMatricola = dettaglioMov.IdMatricola;
                rigaDettMov.Matricola = dettaglioMov.Matricola;
                // The literal "<Da Assegnare>" is written as the lot when automatic lot loading
                // and CaricaDettagliAutomaticiTestaOP are both on and the input has neither a lot
                // code nor a lot id. The next check applies the same rule to serials.
                if (mOrdineProduzioneEntity.LottiCaricoAutomatico && mOrdineProduzioneEntity.CaricaDettagliAutomaticiTestaOP && string.IsNullOrWhiteSpace(rigaDettMov.Lotto) && rigaDettMov.IdLotto == 0)
                {
                    rigaDettMov.Lotto = "<Da Assegnare>";
                }
                if (mOrdineProduzioneEntity.MatricoleCaricoAutomatico && mOrdineProduzioneEntity.CaricaDettagliAutomaticiTestaOP && string.IsNullOrWhiteSpace(rigaDettMov.Matricola) && rigaDettMov.IdMatricola == 0)
                {
                    rigaDettMov.Matricola = "<Da Assegnare>";
                }
                rigaDettMov.IdCoordinataX = dettaglioMov.IdCoordinataX;
                rigaDettMov.IdCoordinataY = dettaglioMov.IdCoordinataY;
                rigaDettMov.IdCoordinataZ = dettaglioMov.IdCoordinataZ;
                rigaDettMov.IdCoordinataW = dettaglioMov.IdCoordinataW;
                rigaDettMov.IdVariante1 = dettaglioMov.IdVariante1;
                rigaDettMov.IdVariante2 = dettaglioMov.IdVariante2;
                rigaDettMov.IdVariante3 = dettaglioMov.IdVariante3;
                rigaDettMov.IdVariante4 = dettaglioMov.IdVariante4;
                rigaDettMov.IdVariante5 = dettaglioMov.IdVariante5;
                rigaDettMov.Attributo = dettaglioMov.Attributo;
                rigaDettMov.Commessa = dettaglioMov.Commessa;
                rigaDettMov.SottoCommessa = dettaglioMov.SottoCommessa;
                // The availability flag follows the head's finished-product causal, not the input
                // detail.
                rigaDettMov.FlagQtaDisponibile = mOrdineProduzioneEntity.CausaleMagazzino_FlagQtaDisponibile;
                rigaDettMov.RigaSostituita = dettaglioMov.RigaSostituita;
                rigaDettMov.DettaglioSostituzione = dettaglioMov.DettaglioSostituzione;
                // A fictitious input detail gets DettaglioFittizioDaImportazione when automatic
                // lot or serial loading is on together with CaricaDettagliAutomaticiTestaOP.
                // Otherwise the input's own flag is kept.
                if ((mOrdineProduzioneEntity.LottiCaricoAutomatico || mOrdineProduzioneEntity.MatricoleCaricoAutomatico) && mOrdineProduzioneEntity.CaricaDettagliAutomaticiTestaOP && dettaglioMov.IsDettaglioFittizio)
                {
                    rigaDettMov.DettaglioFittizioDaImportazione = true;
                }
                else
                {
                    rigaDettMov.DettaglioFittizioDaImportazione = dettaglioMov.DettaglioFittizioDaImportazione;
                }
                rigaDettMov.Precompilato = !dettaglioMov.IsDettaglioFittizio;
                // These three fields link the new detail back to the source document's id, row and
                // type.
                rigaDettMov.IdDocumentoCollegato = dettaglioMov.IdDocumento;
                rigaDettMov.IdRigaDocumentoCollegata = dettaglioMov.IdRiga;
                rigaDettMov.TipoDocumentoCollegato = dettaglioMov.TipoDocumento;
                rigaDettMov.State = EntityState.Modified;

                // Aggiungo il detaglio sulla testata dell'ordine
                mOrdineProduzioneEntity.DettagliMovimentazioneTesta.Add(rigaDettMov);

                // Aggiungo il dettaglio sulla tabella del dettaglio evaso
                RigaDettaglioEvasioneCommon dettaglioEvaso = new RigaDettaglioEvasioneCommon();
                dettaglioEvaso.IdRiga = 1;
                dettaglioEvaso.NrDettaglio = 1;
                dettaglioEvaso.NrDettaglioMovimentazione = dettaglioMov.NrDettaglioMovimentazione;
                dettaglioEvaso.NrDettaglioEvasione = 1;
                dettaglioEvaso.TipoDocumentoCollegato = mRigaProdottoFinito.TipoDocumento;
                dettaglioEvaso.IdDocumentoCollegato = mRigaProdottoFinito.IdDocumento;
                dettaglioEvaso.IdRigaDocumentoCollegato = mRigaProdottoFinito.IdRiga;
                dettaglioEvaso.NrDettaglioDocumentoCollegato = dettaglioMov.NrDettaglio;
                dettaglioEvaso.NrDettaglioMovimentazioneDocumentoCollegato = dettaglioMov.NrDettaglioMovimentazione;
                dettaglioEvaso.NrDettaglioEvasioneDocumentoCollegato = 1;
                // Unlike the movement detail, the evasion row keeps the source's own QtaDettaglio
                // alongside the base quantity.
                dettaglioEvaso.QtaDettaglio = dettaglioMov.QtaDettaglio;
                dettaglioEvaso.QtaDettaglioBase = dettaglioMov.QtaDettaglioBase;
                dettaglioEvaso.State = EntityState.Modified;

                mOrdineProduzioneEntity.DettaglioEvasioneTesta.Add(dettaglioEvaso);
            }
        }

        /// <summary>
        /// Fills the head from a requirements-analysis proposal and builds the head details from
        /// the proposal details that share its IdProposta. Whether the order handles details,
        /// locations or variants, and then whether real details or serials exist, decides between
        /// one head detail per input and a single summed detail.
        /// </summary>
        protected virtual void PrepareTestaOrdine(RigaPropostaAnalisiFabbisogni rigaProdottoFinito, List<RigaPropostaAnalisiFabbisogniDettaglio> dettagliMovimentazioneTesta, List<RigaDettaglioEvasioneProduzione> dettagliEvasioneTesta)
        {
            ParametriAziendaProduzione paramsA = AlbeTorCommon.GetParametriAziendaProduzione(this.AlbeTor);
            ParametriAziendaDistintaBase paramsADBase = AlbeTorCommon.GetParametriAziendaDistintaBase(this.AlbeTor);
            ProdottiArticoli prodottoPF = AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, rigaProdottoFinito.CodiceFiglio);

            // If the product article is invalid, the head is left untouched and no head details
            // are built.
            if (!prodottoPF.IsValid)
                return;

            // Qui devo mettere tutti i campi obbligatori, perche' se non mi passano la riga, devo comunque dare la possibilita' all'utente di preparare un documento valido
            mOrdineProduzioneEntity.ProdottoFinito = rigaProdottoFinito.CodiceFiglio;
            mOrdineProduzioneEntity.IdRevisioneProdottoFinito = rigaProdottoFinito.IdRevisioneSemilavorato;

            // Prendo sempre la data attuale come Data Ordine e Data Documento
            mOrdineProduzioneEntity.DataRegistrazione = UserContext.Current.DataApplicazione;
            // DataDocumento and the presumed production start take the proposal's
            // DataInizioApprovvigionamento, while the registration date above is the application
            // date.
            mOrdineProduzioneEntity.DataDocumento = rigaProdottoFinito.DataInizioApprovvigionamento;

            mOrdineProduzioneEntity.DataPresuntoInizioProduzione = rigaProdottoFinito.DataInizioApprovvigionamento;
            mOrdineProduzioneEntity.DataPresuntaConsegna = rigaProdottoFinito.DataPresuntaConsegna;
            mOrdineProduzioneEntity.QuantitaDaProdurre = rigaProdottoFinito.QuantitaProposta;

            mOrdineProduzioneEntity.IdDocumentoCollegato = rigaProdottoFinito.IdDocumento;
            mOrdineProduzioneEntity.StatoOrdine = StatoChiusuraDocumento.Aperto;

            // Se sto importando anche la distinta di primo livello, non devo commentarla.
            if (rigaProdottoFinito.Livello == 0)
            {
                mOrdineProduzioneEntity.RigaImportata = true;
            }

            //Verifica che esista una distinta base per quell'articolo e suo valore di rapporto
            DataTable tableDBase = null;
            // The valuation type is chosen as in the selection path: the bill head's
            // TipoValCostoPF unless it is missing or Nessuno, otherwise the company default.
            if (rigaProdottoFinito.IdDistintaSemilavorato != 0)
            {
                tableDBase = GetDistintaBaseTesta(rigaProdottoFinito.IdDistintaSemilavorato);
                if (tableDBase != null && tableDBase.Rows.Count > 0)
                {
                    TipoValorizzazioneProdottoFinitoSemilavorati tipoValProdFin = tableDBase.Rows[0].GetField<TipoValorizzazioneProdottoFinitoSemilavorati>("TipoValCostoPF");
                    if (tipoValProdFin != TipoValorizzazioneProdottoFinitoSemilavorati.Nessuno)
                    {
                        mOrdineProduzioneEntity.TipoValorizzazioneProdottoFinito = tipoValProdFin;
                    }
                    else
                    {
                        mOrdineProduzioneEntity.TipoValorizzazioneProdottoFinito = paramsADBase.TipoValorizzazioneProdottoFinito;
                    }
                }
                else
                {
                    mOrdineProduzioneEntity.TipoValorizzazioneProdottoFinito = paramsADBase.TipoValorizzazioneProdottoFinito;
                }
            }
            else
            {
                mOrdineProduzioneEntity.TipoValorizzazioneProdottoFinito = paramsADBase.TipoValorizzazioneProdottoFinito;
            }

            // The proposal's deposit is taken as it is, even when empty. There is no fallback to
            // the bill head or to the company deposit here.
            mOrdineProduzioneEntity.Deposito = rigaProdottoFinito.Deposito;
            mOrdineProduzioneEntity.DepositoDefault = mOrdineProduzioneEntity.Deposito;

            Deposito dep = AlbeTorCommon.GetDeposito(AlbeTor, mOrdineProduzioneEntity.Deposito);
            if (dep.IsValid)
            {
                mOrdineProduzioneEntity.Deposito_GestisceUbicazioni = dep.GestisceUbicazioni;
                mOrdineProduzioneEntity.Deposito_NumeroCoordinate = dep.NumeroCoordinate;
                mOrdineProduzioneEntity.Deposito_UbicazioniFacoltative = dep.UbicazioniFacoltative;
            }

            // Preparo il resto dei campi
            mOrdineProduzioneEntity.ClasseOrdine = paramsA.ClasseOrdine;

            var causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, paramsA.CausaleCaricoPF);
            if (causale.IsValid)
            {
                mOrdineProduzioneEntity.CausaleMagazzino = causale.Causale;
                mOrdineProduzioneEntity.CausaleMagazzino_MovimentoDaDepositoADeposito = causale.MovimentoDaDepositoADeposito;
                mOrdineProduzioneEntity.CausaleMagazzino_FlagQtaDisponibile = causale.FlagQtaDisponibile;
            }

            mOrdineProduzioneEntity.CausaleCaricoMPWIP = paramsA.CausaleCaricoMPWIP;
            mOrdineProduzioneEntity.DepositoWIP = paramsA.DepositoWIP;
            mOrdineProduzioneEntity.CausaleCaricoSfrido = paramsA.CausaleCaricoSfrido;
            mOrdineProduzioneEntity.DepositoCaricoSfrido = paramsA.DepositoCaricoSfrido;
            mOrdineProduzioneEntity.CausaleScaricoVersamento = paramsA.CausaleScaricoMP;
            mOrdineProduzioneEntity.CausaleScaricoPrelievoWIP = paramsA.CausaleScaricoMPWIP;

            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                mOrdineProduzioneEntity.GeneraAnaliticaComPrelVers = paramsA.GeneraAnaliticaComPrelVers;
                mOrdineProduzioneEntity.CausaleAnaliticaCommessa = paramsA.CausaleAnaliticaGenerazioneOrdini;
                mOrdineProduzioneEntity.Commessa = rigaProdottoFinito.Commessa;
                mOrdineProduzioneEntity.SottoCommessa = rigaProdottoFinito.SottoCommessa;
                // A blank job falls back to the default job and sub-job in the Analitica
                // parameters, when those parameters are valid.
                if (string.IsNullOrWhiteSpace(mOrdineProduzioneEntity.Commessa))
                {
                    ParametriAziendaAnalitica paramsA2 = AlbeTorCommon.GetParametriAziendaAnalitica(this.AlbeTor);
                    if (paramsA2.IsValid)
                    {
                        mOrdineProduzioneEntity.Commessa = paramsA2.CodCommessaDefault;
                        mOrdineProduzioneEntity.SottoCommessa = paramsA2.CodSottoCommessaDefault;
                    }
                }
            }

            // The options stored by the Fill overload are copied here, and numbering and
            // registration keep the caller's values.
            mOrdineProduzioneEntity.PrelievoWIP = mPrelievoWIP;
            mOrdineProduzioneEntity.ValorizzaConsuntivoMP = mValorizzaLegamiConsuntivo;
            mOrdineProduzioneEntity.ValorizzaConsuntivoFasi = mValorizzaFasiConsuntivo;
            mOrdineProduzioneEntity.OpzioniDocumento.NumeraDocumento = mNumeraDocumento;
            mOrdineProduzioneEntity.OpzioniDocumento.RegistraDocumento = mRegistraDocumento;

            ProdottiArticoli articoli = prodottoPF;
            mOrdineProduzioneEntity.GestitoLotti = articoli.GestitoLotti;
            mOrdineProduzioneEntity.LottiAutomatici = articoli.LottiAutomatici;
            mOrdineProduzioneEntity.ClasseNumerazioneLotti = articoli.ClasseNumerazioneLotti;
            if (mOrdineProduzioneEntity.GestitoLotti && mOrdineProduzioneEntity.LottiAutomatici && !string.IsNullOrWhiteSpace(mOrdineProduzioneEntity.ClasseNumerazioneLotti))
            {
                ClasseNumerazioneLotti clsNL = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, mOrdineProduzioneEntity.ClasseNumerazioneLotti);
                mOrdineProduzioneEntity.LottiCaricoAutomatico = clsNL.CaricoAutomatico;
                mOrdineProduzioneEntity.LottiScaricoAutomatico = clsNL.ScaricoAutomatico;
            }
            mOrdineProduzioneEntity.GestitoMatricole = articoli.GestitoMatricole;
            mOrdineProduzioneEntity.MatricoleAutomatiche = articoli.MatricoleAutomatiche;
            mOrdineProduzioneEntity.ClasseNumerazioneMatricole = articoli.ClasseNumerazioneMatricole;
            if (mOrdineProduzioneEntity.GestitoMatricole)
            {
                ClasseNumerazioneMatricole clsNM = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, mOrdineProduzioneEntity.ClasseNumerazioneMatricole);
                mOrdineProduzioneEntity.MatricoleCaricoAutomatico = clsNM.CaricoAutomatico;
                mOrdineProduzioneEntity.MatricoleScaricoAutomatico = clsNM.ScaricoAutomatico;
            }
            mOrdineProduzioneEntity.GestitoVarianti = articoli.GestitoVarianti;
            mOrdineProduzioneEntity.NumeroVarianti = articoli.NumeroVarianti;

            mOrdineProduzioneEntity.RigaImportata = true;

            mOrdineProduzioneEntity.SetParametriDistintaBase(paramsADBase);

            // Inserisco il num riga documento collegato e il tipo documento collegato che devono esserci sempre, anche se il numero/data documento collegato
            //   lo riservo per l'entity del documento finale che lo stampa.
            mOrdineProduzioneEntity.TipoDocumentoCollegato = rigaProdottoFinito.TipoDocumento;

            //Piano pianificazione (impegni clienti)
            RigaDettaglioMovimentazioneBase rigaDettMov = null;
            // Head movement numbers start at 1 and advance each time a head detail is created, so
            // every evasion row can refer to its detail's number.
            int nrDettaglioMov = 1;
            if (mOrdineProduzioneEntity.GestitoDettagliOrUbicazioni || mOrdineProduzioneEntity.GestitoVarianti)
            {
                //Preparo le righe dettaglio movimentazione, raggruppando eventuali righe di input relative allo stesso dettaglio
                // Viene applicata la deroga del tipo documento atteso che i dettagli precedenti siano gia' stati emessi su nuova riga
                //  indipendentemente dal dettaglio movimentazione riferito

                // esistono dettagli sul piano?
                if (dettagliMovimentazioneTesta.Any(a => !a.IsDettaglioFittizio) || mOrdineProduzioneEntity.GestitoMatricole)
                {
                    // One head detail is created per proposal detail, numbered 1, 2, 3. Its
                    // article is the order's finished product, whatever the input carries.
                    foreach (RigaPropostaAnalisiFabbisogniDettaglio dettaglioMov in dettagliMovimentazioneTesta.Where(a => a.IdProposta == rigaProdottoFinito.IdProposta))
                    {
                        // Preparo la riga dettaglio movimentazione
                        rigaDettMov = new RigaDettaglioMovimentazioneBase();
                        rigaDettMov.Articolo = mOrdineProduzioneEntity.ProdottoFinito;
                        rigaDettMov.IdDocumento = mOrdineProduzioneEntity.IdDocumento;
                        rigaDettMov.IdRiga = 1;
                        rigaDettMov.NrDettaglio = 1;
                        rigaDettMov.NrDettaglioMovimentazione = nrDettaglioMov;
                        rigaDettMov.QtaDettaglio = dettaglioMov.QtaDettaglio;
                        rigaDettMov.QtaDettaglioBase = dettaglioMov.QtaDettaglioBase;
                        rigaDettMov.FattoreConversione = dettaglioMov.FattoreConversione;
                        rigaDettMov.IdLotto = dettaglioMov.IdLotto;
                        rigaDettMov.Lotto = dettaglioMov.Lotto;
                        rigaDettMov.IdMatricola = dettaglioMov.IdMatricola;
                        rigaDettMov.Matricola = dettaglioMov.Matricola;
                        if (mOrdineProduzioneEntity.LottiCaricoAutomatico && mOrdineProduzioneEntity.CaricaDettagliAutomaticiTestaOP && string.IsNullOrWhiteSpace(rigaDettMov.Lotto) && rigaDettMov.IdLotto == 0)
                        {
                            rigaDettMov.Lotto = "<Da Assegnare>";
                        }
                        if (mOrdineProduzioneEntity.MatricoleCaricoAutomatico && mOrdineProduzioneEntity.CaricaDettagliAutomaticiTestaOP && string.IsNullOrWhiteSpace(rigaDettMov.Matricola) && rigaDettMov.IdMatricola == 0)
                        {
                            rigaDettMov.Matricola = "<Da Assegnare>";
                        }
                        rigaDettMov.IdCoordinataX = dettaglioMov.IdCoordinataX;
                        rigaDettMov.IdCoordinataY = dettaglioMov.IdCoordinataY;
                        rigaDettMov.IdCoordinataZ = dettaglioMov.IdCoordinataZ;
                        rigaDettMov.IdCoordinataW = dettaglioMov.IdCoordinataW;
                        rigaDettMov.IdVariante1 = dettaglioMov.IdVariante1;
                        rigaDettMov.IdVariante2 = dettaglioMov.IdVariante2;
                        rigaDettMov.IdVariante3 = dettaglioMov.IdVariante3;
                        rigaDettMov.IdVariante4 = dettaglioMov.IdVariante4;
                        rigaDettMov.IdVariante5 = dettaglioMov.IdVariante5;
                        rigaDettMov.Attributo = dettaglioMov.Attributo;
                        rigaDettMov.Commessa = dettaglioMov.Commessa;
                        rigaDettMov.SottoCommessa = dettaglioMov.SottoCommessa;
                        rigaDettMov.FlagQtaDisponibile = mOrdineProduzioneEntity.CausaleMagazzino_FlagQtaDisponibile;
                        rigaDettMov.RigaSostituita = dettaglioMov.RigaSostituita;
                        rigaDettMov.DettaglioSostituzione = dettaglioMov.DettaglioSostituzione;
                        rigaDettMov.DettaglioFittizioDaImportazione = dettaglioMov.DettaglioFittizioDaImportazione;
                        rigaDettMov.Precompilato = !dettaglioMov.IsDettaglioFittizio;
                        // The link fields are copied from the proposal detail, so each head detail
                        // points to the same linked document as its input.
                        rigaDettMov.IdDocumentoCollegato = dettaglioMov.IdDocumentoCollegato;
                        rigaDettMov.IdRigaDocumentoCollegata = dettaglioMov.IdRigaDocumentoCollegata;
                        rigaDettMov.TipoDocumentoCollegato = dettaglioMov.TipoDocumentoCollegato;
                        rigaDettMov.State = EntityState.Modified;

                        // Aggiungo il detaglio sulla testata dell'ordine
                        mOrdineProduzioneEntity.DettagliMovimentazioneTesta.Add(rigaDettMov);

                        // Aggiungo il dettaglio sulla tabella del dettaglio evaso
                        RigaDettaglioEvasioneCommon dettaglioEvaso = new RigaDettaglioEvasioneCommon();
                        dettaglioEvaso.IdRiga = 1;
                        dettaglioEvaso.NrDettaglio = 1;
                        dettaglioEvaso.NrDettaglioMovimentazione = nrDettaglioMov;
                        dettaglioEvaso.NrDettaglioEvasione = 1;
                        dettaglioEvaso.TipoDocumentoCollegato = dettaglioMov.TipoDocumentoCollegato;
                        dettaglioEvaso.IdDocumentoCollegato = dettaglioMov.IdDocumentoCollegato;
                        dettaglioEvaso.IdRigaDocumentoCollegato = dettaglioMov.IdRigaDocumentoCollegata;
                        dettaglioEvaso.NrDettaglioDocumentoCollegato = dettaglioMov.NrDettaglioCollegato;
                        dettaglioEvaso.NrDettaglioMovimentazioneDocumentoCollegato = dettaglioMov.NrDettaglioMovCollegato;
                        dettaglioEvaso.NrDettaglioEvasioneDocumentoCollegato = 1;
                        dettaglioEvaso.QtaDettaglio = dettaglioMov.QtaDettaglio;
                        dettaglioEvaso.QtaDettaglioBase = dettaglioMov.QtaDettaglioBase;
                        dettaglioEvaso.State = EntityState.Modified;

                        mOrdineProduzioneEntity.DettaglioEvasioneTesta.Add(dettaglioEvaso);
                        ++nrDettaglioMov;
                    }
                }
                else
                {
                    // Without real details or serials, the inputs are grouped by NrDettaglio and
                    // only the first group is kept, with summed quantities and the other fields
                    // from its first element. Lot, serial, coordinate and variant fields are not
                    // copied into the grouped entry. First throws if the proposal has no details.
                    RigaPropostaAnalisiFabbisogniDettaglio dettaglioGruppato = dettagliMovimentazioneTesta.Where(a => a.IdProposta == rigaProdottoFinito.IdProposta).GroupBy(a => new { a.NrDettaglio }).Select(b => new RigaPropostaAnalisiFabbisogniDettaglio
                    {
                        IdRiga = b.First().IdRiga,
                        FattoreConversione = b.First().FattoreConversione,
                        QtaDettaglio = b.Sum(c => c.QtaDettaglio),
                        QtaDettaglioBase = b.Sum(c => c.QtaDettaglioBase),
                        Attributo = b.First().Attributo,
                        Commessa = b.First().Commessa,
                        SottoCommessa = b.First().SottoCommessa,
                        RigaSostituita = b.First().RigaSostituita,
                        DettaglioSostituzione = b.First().DettaglioSostituzione,
                        DettaglioFittizioDaImportazione = b.First().DettaglioFittizioDaImportazione,
                        Precompilato = !b.First().IsDettaglioFittizio,
                        TipoDocumentoCollegato = b.First().TipoDocumentoCollegato,
                        IdDocumentoCollegato = b.First().IdDocumentoCollegato,
                        IdRigaDocumentoCollegata = b.First().IdRigaDocumentoCollegata,
                        NrDettaglioCollegato = b.First().NrDettaglioCollegato,
                        NrDettaglioMovCollegato = b.First().NrDettaglioMovCollegato,
                    }).ToList().First();

                    // Preparo la riga dettaglio movimentazione
                    rigaDettMov = new RigaDettaglioMovimentazioneBase();
                    rigaDettMov.Articolo = mOrdineProduzioneEntity.ProdottoFinito;
                    rigaDettMov.IdDocumento = mOrdineProduzioneEntity.IdDocumento;
                    rigaDettMov.IdRiga = 1;
                    rigaDettMov.NrDettaglio = 1;
                    rigaDettMov.NrDettaglioMovimentazione = nrDettaglioMov;
                    rigaDettMov.QtaDettaglio = dettaglioGruppato.QtaDettaglio;
                    rigaDettMov.QtaDettaglioBase = dettaglioGruppato.QtaDettaglioBase;
                    rigaDettMov.FattoreConversione = dettaglioGruppato.FattoreConversione;
                    rigaDettMov.IdLotto = dettaglioGruppato.IdLotto;
                    rigaDettMov.Lotto = dettaglioGruppato.Lotto;
                    rigaDettMov.IdMatricola = dettaglioGruppato.IdMatricola;
                    rigaDettMov.Matricola = dettaglioGruppato.Matricola;
                    if (mOrdineProduzioneEntity.LottiCaricoAutomatico && mOrdineProduzioneEntity.CaricaDettagliAutomaticiTestaOP && string.IsNullOrWhiteSpace(rigaDettMov.Lotto) && rigaDettMov.IdLotto == 0)
                    {
                        rigaDettMov.Lotto = "<Da Assegnare>";
                    }
                    if (mOrdineProduzioneEntity.MatricoleCaricoAutomatico && mOrdineProduzioneEntity.CaricaDettagliAutomaticiTestaOP && string.IsNullOrWhiteSpace(rigaDettMov.Matricola) && rigaDettMov.IdMatricola == 0)
                    {
                        rigaDettMov.Matricola = "<Da Assegnare>";
                    }
                    rigaDettMov.IdCoordinataX = dettaglioGruppato.IdCoordinataX;
                    rigaDettMov.IdCoordinataY = dettaglioGruppato.IdCoordinataY;
                    rigaDettMov.IdCoordinataZ = dettaglioGruppato.IdCoordinataZ;
                    rigaDettMov.IdCoordinataW = dettaglioGruppato.IdCoordinataW;
                    rigaDettMov.IdVariante1 = dettaglioGruppato.IdVariante1;
                    rigaDettMov.IdVariante2 = dettaglioGruppato.IdVariante2;
                    rigaDettMov.IdVariante3 = dettaglioGruppato.IdVariante3;
                    rigaDettMov.IdVariante4 = dettaglioGruppato.IdVariante4;
                    rigaDettMov.IdVariante5 = dettaglioGruppato.IdVariante5;
                    rigaDettMov.Attributo = dettaglioGruppato.Attributo;
                    rigaDettMov.Commessa = dettaglioGruppato.Commessa;
                    rigaDettMov.SottoCommessa = dettaglioGruppato.SottoCommessa;
                    rigaDettMov.FlagQtaDisponibile = mOrdineProduzioneEntity.CausaleMagazzino_FlagQtaDisponibile;
                    rigaDettMov.RigaSostituita = dettaglioGruppato.RigaSostituita;
                    rigaDettMov.DettaglioSostituzione = dettaglioGruppato.DettaglioSostituzione;
                    rigaDettMov.DettaglioFittizioDaImportazione = dettaglioGruppato.DettaglioFittizioDaImportazione;
                    rigaDettMov.Precompilato = !dettaglioGruppato.IsDettaglioFittizio;
                    rigaDettMov.IdDocumentoCollegato = dettaglioGruppato.IdDocumentoCollegato;
                    rigaDettMov.IdRigaDocumentoCollegata = dettaglioGruppato.IdRigaDocumentoCollegata;
                    rigaDettMov.TipoDocumentoCollegato = dettaglioGruppato.TipoDocumentoCollegato;
                    rigaDettMov.State = EntityState.Modified;

                    // Aggiungo il detaglio sulla testata dell'ordine
                    mOrdineProduzioneEntity.DettagliMovimentazioneTesta.Add(rigaDettMov);

                    // Each linked input gets its own evasion row, numbered from 1. Inputs with no
                    // link at all share one row whose quantities accumulate. For example, unlinked
                    // 5 and 3 plus a linked 4 give rows of 8 and 4.
                    int i = 1;
                    foreach (RigaPropostaAnalisiFabbisogniDettaglio dettaglio in dettagliMovimentazioneTesta.Where(a => a.IdProposta == rigaProdottoFinito.IdProposta))
                    {
                        // Se il dettaglio e' senza lotto (in questo caso sulla chiave del dettaglio non si sapra' mai se quantita' "libera" oppure collegata ad una determinata riga di saldo)
                        if ((dettaglio.TipoDocumentoCollegato == TipologiaDocumento.Nessuno) &&
                                (dettaglio.IdDocumentoCollegato == 0) &&
                                (dettaglio.IdRigaDocumentoCollegata == 0) &&
                                (dettaglio.NrDettaglioCollegato == 0) &&
                                (dettaglio.NrDettaglioMovCollegato == 0))
                        {
                            // The shared unlinked row is searched among all head evasion rows, not
                            // only those of this detail.
                            RigaDettaglioEvasioneCommon dettaglioEvaso = mOrdineProduzioneEntity.DettaglioEvasioneTesta
                                .Where(a => (
                                (a.TipoDocumentoCollegato == TipologiaDocumento.Nessuno) &&
                                (a.IdDocumentoCollegato == 0) &&
                                (a.IdRigaDocumentoCollegato == 0) &&
                                (a.NrDettaglioDocumentoCollegato == 0) &&
                                (a.NrDettaglioMovimentazioneDocumentoCollegato == 0)))
                                .FirstOrDefault();
                            if (dettaglioEvaso != null)
                            {
                                dettaglioEvaso.QtaDettaglio += dettaglio.QtaDettaglio;
                                dettaglioEvaso.QtaDettaglioBase += dettaglio.QtaDettaglioBase;
                            }
                            else
                            {
                                dettaglioEvaso = new RigaDettaglioEvasioneCommon();

                                dettaglioEvaso.IdRiga = 1;
                                dettaglioEvaso.NrDettaglio = 1;
                                dettaglioEvaso.NrDettaglioMovimentazione = nrDettaglioMov;
                                // i advances only when a row is added, so evasion numbers stay
                                // consecutive even when quantities are merged.
                                dettaglioEvaso.NrDettaglioEvasione = i;
                                dettaglioEvaso.TipoDocumentoCollegato = dettaglio.TipoDocumentoCollegato;
                                dettaglioEvaso.IdDocumentoCollegato = dettaglio.IdDocumentoCollegato;
                                dettaglioEvaso.IdRigaDocumentoCollegato = dettaglio.IdRigaDocumentoCollegata;
                                dettaglioEvaso.NrDettaglioDocumentoCollegato = dettaglio.NrDettaglioCollegato;
                                dettaglioEvaso.NrDettaglioMovimentazioneDocumentoCollegato = dettaglio.NrDettaglioMovCollegato;
                                dettaglioEvaso.NrDettaglioEvasioneDocumentoCollegato = 1;
                                dettaglioEvaso.QtaDettaglio = dettaglio.QtaDettaglio;
                                dettaglioEvaso.QtaDettaglioBase = dettaglio.QtaDettaglioBase;
                                dettaglioEvaso.State = EntityState.Modified;

                                mOrdineProduzioneEntity.DettaglioEvasioneTesta.Add(dettaglioEvaso);
                                ++i;
                            }
                        }
                        else
                        {
                            // A linked input always gets a new row, even when another input links
                            // to the same document row.
                            RigaDettaglioEvasioneCommon dettaglioEvaso = new RigaDettaglioEvasioneCommon();
                            dettaglioEvaso.IdRiga = 1;
                            dettaglioEvaso.NrDettaglio = 1;
                            dettaglioEvaso.NrDettaglioMovimentazione = nrDettaglioMov;
                            dettaglioEvaso.NrDettaglioEvasione = i;
                            dettaglioEvaso.TipoDocumentoCollegato = dettaglio.TipoDocumentoCollegato;
                            dettaglioEvaso.IdDocumentoCollegato = dettaglio.IdDocumentoCollegato;
                            dettaglioEvaso.IdRigaDocumentoCollegato = dettaglio.IdRigaDocumentoCollegata;
                            dettaglioEvaso.NrDettaglioDocumentoCollegato = dettaglio.NrDettaglioCollegato;
                            dettaglioEvaso.NrDettaglioMovimentazioneDocumentoCollegato = dettaglio.NrDettaglioMovCollegato;
                            dettaglioEvaso.NrDettaglioEvasioneDocumentoCollegato = 1;
                            dettaglioEvaso.QtaDettaglio = dettaglio.QtaDettaglio;
                            dettaglioEvaso.QtaDettaglioBase = dettaglio.QtaDettaglioBase;
                            dettaglioEvaso.State = EntityState.Modified;

                            mOrdineProduzioneEntity.DettaglioEvasioneTesta.Add(dettaglioEvaso);
                            ++i;
                        }
                    }

                    // FromAccorpamentoDettagli is true when the single head detail ends up with
                    // more than one evasion row, for example from one unlinked input and one
                    // linked input. Several unlinked inputs alone merge into one row and leave it
                    // false.
                    mOrdineProduzioneEntity.FromAccorpamentoDettagli =
                        mOrdineProduzioneEntity.DettaglioEvasioneTesta.Where(a => a.IdRiga == 1 && a.NrDettaglio == 1 && a.NrDettaglioMovimentazione == nrDettaglioMov).Count() > 1;

                    ++nrDettaglioMov;
                }
            }
            else
            {
                // With no detail, location or variant handling, the inputs are grouped by IdRiga
                // and NrDettaglio. The first group, with summed quantities, becomes the single
                // head detail. First throws if the proposal has no inputs.
                RigaPropostaAnalisiFabbisogniDettaglio dettaglioGruppato = dettagliMovimentazioneTesta.Where(a => a.IdProposta == rigaProdottoFinito.IdProposta).GroupBy(a => new
                {
                    a.IdRiga,
                    a.NrDettaglio
                }).Select(b => new RigaPropostaAnalisiFabbisogniDettaglio
                {
                    IdRiga = b.First().IdRiga,
                    FattoreConversione = b.First().FattoreConversione,
                    QtaDettaglio = b.Sum(c => c.QtaDettaglio),
                    QtaDettaglioBase = b.Sum(c => c.QtaDettaglioBase),
                    Attributo = b.First().Attributo,
                    Commessa = b.First().Commessa,
                    SottoCommessa = b.First().SottoCommessa,
                    RigaSostituita = b.First().RigaSostituita,
                    DettaglioSostituzione = b.First().DettaglioSostituzione,
                    DettaglioFittizioDaImportazione = b.First().DettaglioFittizioDaImportazione,
                    Precompilato = !b.First().IsDettaglioFittizio,
                    TipoDocumentoCollegato = b.First().TipoDocumentoCollegato,
                    IdDocumentoCollegato = b.First().IdDocumentoCollegato,
                    IdRigaDocumentoCollegata = b.First().IdRigaDocumentoCollegata,
                    NrDettaglioCollegato = b.First().NrDettaglioCollegato,
                    NrDettaglioMovCollegato = b.First().NrDettaglioMovCollegato,
                }).ToList().First();

                // Preparo la riga dettaglio movimentazione
                rigaDettMov = new RigaDettaglioMovimentazioneBase();
                rigaDettMov.Articolo = mOrdineProduzioneEntity.ProdottoFinito;
                rigaDettMov.IdDocumento = mOrdineProduzioneEntity.IdDocumento;
                rigaDettMov.IdRiga = 1;
                rigaDettMov.NrDettaglio = 1;
                rigaDettMov.NrDettaglioMovimentazione = nrDettaglioMov;
                rigaDettMov.QtaDettaglio = dettaglioGruppato.QtaDettaglio;
                rigaDettMov.QtaDettaglioBase = dettaglioGruppato.QtaDettaglioBase;
                rigaDettMov.FattoreConversione = dettaglioGruppato.FattoreConversione;
                rigaDettMov.IdLotto = dettaglioGruppato.IdLotto;
                rigaDettMov.Lotto = dettaglioGruppato.Lotto;
                rigaDettMov.IdMatricola = dettaglioGruppato.IdMatricola;
                rigaDettMov.Matricola = dettaglioGruppato.Matricola;
                if (mOrdineProduzioneEntity.LottiCaricoAutomatico && mOrdineProduzioneEntity.CaricaDettagliAutomaticiTestaOP && string.IsNullOrWhiteSpace(rigaDettMov.Lotto) && rigaDettMov.IdLotto == 0)
                {
                    rigaDettMov.Lotto = "<Da Assegnare>";
                }
                if (mOrdineProduzioneEntity.MatricoleCaricoAutomatico && mOrdineProduzioneEntity.CaricaDettagliAutomaticiTestaOP && string.IsNullOrWhiteSpace(rigaDettMov.Matricola) && rigaDettMov.IdMatricola == 0)
                {
                    rigaDettMov.Matricola = "<Da Assegnare>";
                }
                rigaDettMov.IdCoordinataX = dettaglioGruppato.IdCoordinataX;
                rigaDettMov.IdCoordinataY = dettaglioGruppato.IdCoordinataY;
                rigaDettMov.IdCoordinataZ = dettaglioGruppato.IdCoordinataZ;
                rigaDettMov.IdCoordinataW = dettaglioGruppato.IdCoordinataW;
                rigaDettMov.IdVariante1 = dettaglioGruppato.IdVariante1;
                rigaDettMov.IdVariante2 = dettaglioGruppato.IdVariante2;
                rigaDettMov.IdVariante3 = dettaglioGruppato.IdVariante3;
                rigaDettMov.IdVariante4 = dettaglioGruppato.IdVariante4;
                rigaDettMov.IdVariante5 = dettaglioGruppato.IdVariante5;
                rigaDettMov.Attributo = dettaglioGruppato.Attributo;
                rigaDettMov.Commessa = dettaglioGruppato.Commessa;
                rigaDettMov.SottoCommessa = dettaglioGruppato.SottoCommessa;
                rigaDettMov.FlagQtaDisponibile = mOrdineProduzioneEntity.CausaleMagazzino_FlagQtaDisponibile;
                rigaDettMov.RigaSostituita = dettaglioGruppato.RigaSostituita;
                rigaDettMov.DettaglioSostituzione = dettaglioGruppato.DettaglioSostituzione;
                // Here the fictitious-import flag is recomputed instead of copied. It is true only
                // with automatic lot or serial loading, CaricaDettagliAutomaticiTestaOP and a
                // fictitious grouped entry.
                rigaDettMov.DettaglioFittizioDaImportazione = (mOrdineProduzioneEntity.LottiCaricoAutomatico || mOrdineProduzioneEntity.MatricoleCaricoAutomatico) && mOrdineProduzioneEntity.CaricaDettagliAutomaticiTestaOP && dettaglioGruppato.IsDettaglioFittizio;
                rigaDettMov.Precompilato = !dettaglioGruppato.IsDettaglioFittizio;
                rigaDettMov.IdDocumentoCollegato = dettaglioGruppato.IdDocumentoCollegato;
                rigaDettMov.IdRigaDocumentoCollegata = dettaglioGruppato.IdRigaDocumentoCollegata;
                rigaDettMov.TipoDocumentoCollegato = dettaglioGruppato.TipoDocumentoCollegato;
                rigaDettMov.State = EntityState.Modified;

                // Aggiungo il detaglio sulla testata dell'ordine
                mOrdineProduzioneEntity.DettagliMovimentazioneTesta.Add(rigaDettMov);

                // Every input keeps its own evasion row, numbered 1, 2, 3, and all of them point
                // to the single head detail. For example, inputs of 5, 5 and 10 that share IdRiga
                // and NrDettaglio give one head detail of 20 and three evasion rows.
                int i = 1;
                foreach (RigaPropostaAnalisiFabbisogniDettaglio dettaglio in dettagliMovimentazioneTesta.Where(a => a.IdProposta == rigaProdottoFinito.IdProposta))
                {
                    // Preparo l'entity della riga di collegamento
                    RigaDettaglioEvasioneCommon dettaglioEvaso = new RigaDettaglioEvasioneCommon();
                    dettaglioEvaso.IdRiga = 1;
                    dettaglioEvaso.NrDettaglio = 1;
                    dettaglioEvaso.NrDettaglioMovimentazione = nrDettaglioMov;
                    dettaglioEvaso.NrDettaglioEvasione = i;
                    dettaglioEvaso.TipoDocumentoCollegato = dettaglio.TipoDocumentoCollegato;
                    dettaglioEvaso.IdDocumentoCollegato = dettaglio.IdDocumentoCollegato;
                    dettaglioEvaso.IdRigaDocumentoCollegato = dettaglio.IdRigaDocumentoCollegata;
                    dettaglioEvaso.NrDettaglioDocumentoCollegato = dettaglio.NrDettaglioCollegato;
                    dettaglioEvaso.NrDettaglioMovimentazioneDocumentoCollegato = dettaglio.NrDettaglioMovCollegato;
                    dettaglioEvaso.NrDettaglioEvasioneDocumentoCollegato = 1;
                    dettaglioEvaso.QtaDettaglio = dettaglio.QtaDettaglio;
                    dettaglioEvaso.QtaDettaglioBase = dettaglio.QtaDettaglioBase;
                    dettaglioEvaso.State = EntityState.Modified;

                    // Inserisco le informazioni del collegamento
                    mOrdineProduzioneEntity.DettaglioEvasioneTesta.Add(dettaglioEvaso);
                    ++i;
                }
            }
        }

        /// <summary>
        /// Fills the head from a GeneraOrdineProdizione row, which also supplies the valuation
        /// type, deposit and job. It builds the head details from the whole given list, which,
        /// unlike in the proposal path, is not filtered by any id.
        /// </summary>
        protected virtual void PrepareTestaOrdine(GeneraOrdineProdizione rigaProdottoFinito, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneTesta, List<RigaDettaglioEvasioneCommon> dettagliEvasioneTesta)
        {
            ParametriAziendaProduzione paramsA = AlbeTorCommon.GetParametriAziendaProduzione(this.AlbeTor);
            ParametriAziendaDistintaBase paramsADBase = AlbeTorCommon.GetParametriAziendaDistintaBase(this.AlbeTor);
            ProdottiArticoli prodottoPF = AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, rigaProdottoFinito.CodiceFiglio);

            if (!prodottoPF.IsValid)
                return;

            // Qui devo mettere tutti i campi obbligatori, perche' se non mi passano la riga, devo comunque dare la possibilita' all'utente di preparare un documento valido
            mOrdineProduzioneEntity.ProdottoFinito = rigaProdottoFinito.CodiceFiglio;
            mOrdineProduzioneEntity.IdRevisioneProdottoFinito = rigaProdottoFinito.IdRevisioneSemilavorato;

            // The product's bill revision is read and handed to the entity through
            // SetProdottofinitoCompleto.
            DistintaBaseInfo revisioneDb = AlbeTorDistintaBase.GetRevisioneDistintaBase(this.AlbeTor, rigaProdottoFinito.CodiceFiglio, rigaProdottoFinito.IdRevisioneSemilavorato);
            this.mOrdineProduzioneEntity.SetProdottofinitoCompleto(revisioneDb);

            // Prendo sempre la data attuale come Data Ordine e Data Documento
            mOrdineProduzioneEntity.DataRegistrazione = UserContext.Current.DataApplicazione;
            mOrdineProduzioneEntity.DataDocumento = rigaProdottoFinito.DataInizioApprovvigionamento;

            mOrdineProduzioneEntity.DataPresuntoInizioProduzione = rigaProdottoFinito.DataInizioApprovvigionamento;
            mOrdineProduzioneEntity.DataPresuntaConsegna = rigaProdottoFinito.DataPresuntaConsegna;
            mOrdineProduzioneEntity.QuantitaDaProdurre = rigaProdottoFinito.QuantitaProposta;

            mOrdineProduzioneEntity.IdDocumentoCollegato = rigaProdottoFinito.IdDocumento;
            // The valuation type is taken directly from the row. No bill head lookup is made,
            // unlike in the other two head steps.
            mOrdineProduzioneEntity.TipoValorizzazioneProdottoFinito = rigaProdottoFinito.TipoValorizzazioneProdottoFinito;
            mOrdineProduzioneEntity.StatoOrdine = StatoChiusuraDocumento.Aperto;

            // Se sto importando anche la distinta di primo livello, non devo commentarla.
            if (rigaProdottoFinito.Livello == 0)
            {
                mOrdineProduzioneEntity.RigaImportata = true;
            }

            // The deposit is chosen in this order: the row's deposit when not empty, then any
            // deposit already on the entity, then the company's DepositoCaricoPF.
            if (!string.IsNullOrEmpty(rigaProdottoFinito.Deposito))
                mOrdineProduzioneEntity.Deposito = rigaProdottoFinito.Deposito;
            if (string.IsNullOrEmpty(mOrdineProduzioneEntity.Deposito))
            {
                mOrdineProduzioneEntity.Deposito = paramsA.DepositoCaricoPF;
            }

            // This applies with the Qualita module and a test class on the product. If any cycle
            // row of the class has ControlloVersamento, the deposit is redirected to the
            // acceptance deposit and the planned deposit is kept in DepositoDefault. In every
            // other case this method does not set DepositoDefault.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita) && prodottoPF.IdClasseCollaudo > 0)
            {
                ClasseCollaudi clsColl = AlbeTorGestioneQualita.GetClasseCollaudo(AlbeTor, prodottoPF.IdClasseCollaudo);
                if (clsColl.IsValid)
                {
                    if (clsColl.RigheCicliCollaudo.Any(a => a.ControlloVersamento))
                    {
                        // NOTE: Articolo configurato per il collaudo : Deposito Default solo informativo su riga documento per recuperare il deposito effettivo a fine collaudo
                        mOrdineProduzioneEntity.DepositoDefault = mOrdineProduzioneEntity.Deposito;
                        mOrdineProduzioneEntity.Deposito = clsColl.DepositoAccettazione;
                    }
                }
            }

            // The location settings follow the final deposit, which is the acceptance deposit when
            // the order was redirected.
            Deposito dep = AlbeTorCommon.GetDeposito(AlbeTor, mOrdineProduzioneEntity.Deposito);
            if (dep.IsValid)
            {
                mOrdineProduzioneEntity.Deposito_GestisceUbicazioni = dep.GestisceUbicazioni;
                mOrdineProduzioneEntity.Deposito_NumeroCoordinate = dep.NumeroCoordinate;
                mOrdineProduzioneEntity.Deposito_UbicazioniFacoltative = dep.UbicazioniFacoltative;
            }

            // Preparo il resto dei campi
            mOrdineProduzioneEntity.ClasseOrdine = paramsA.ClasseOrdine;

            var causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, paramsA.CausaleCaricoPF);
            if (causale.IsValid)
            {
                mOrdineProduzioneEntity.CausaleMagazzino = causale.Causale;
                mOrdineProduzioneEntity.CausaleMagazzino_MovimentoDaDepositoADeposito = causale.MovimentoDaDepositoADeposito;
                mOrdineProduzioneEntity.CausaleMagazzino_FlagQtaDisponibile = causale.FlagQtaDisponibile;
            }

            mOrdineProduzioneEntity.CausaleCaricoMPWIP = paramsA.CausaleCaricoMPWIP;
            mOrdineProduzioneEntity.DepositoWIP = paramsA.DepositoWIP;
            mOrdineProduzioneEntity.CausaleCaricoSfrido = paramsA.CausaleCaricoSfrido;
            mOrdineProduzioneEntity.DepositoCaricoSfrido = paramsA.DepositoCaricoSfrido;
            mOrdineProduzioneEntity.CausaleScaricoVersamento = paramsA.CausaleScaricoMP;
            mOrdineProduzioneEntity.CausaleScaricoPrelievoWIP = paramsA.CausaleScaricoMPWIP;

            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                mOrdineProduzioneEntity.GeneraAnaliticaComPrelVers = paramsA.GeneraAnaliticaComPrelVers;
                mOrdineProduzioneEntity.CausaleAnaliticaCommessa = paramsA.CausaleAnaliticaGenerazioneOrdini;
                mOrdineProduzioneEntity.Commessa = rigaProdottoFinito.Commessa;
                mOrdineProduzioneEntity.SottoCommessa = rigaProdottoFinito.SottoCommessa;
                if (string.IsNullOrWhiteSpace(mOrdineProduzioneEntity.Commessa))
                {
                    ParametriAziendaAnalitica paramsA2 = AlbeTorCommon.GetParametriAziendaAnalitica(this.AlbeTor);
                    if (paramsA2.IsValid)
                    {
                        mOrdineProduzioneEntity.Commessa = paramsA2.CodCommessaDefault;
                        mOrdineProduzioneEntity.SottoCommessa = paramsA2.CodSottoCommessaDefault;
                    }
                }
            }

            mOrdineProduzioneEntity.PrelievoWIP = mPrelievoWIP;
            mOrdineProduzioneEntity.ValorizzaConsuntivoMP = mValorizzaLegamiConsuntivo;
            mOrdineProduzioneEntity.ValorizzaConsuntivoFasi = mValorizzaFasiConsuntivo;
            mOrdineProduzioneEntity.OpzioniDocumento.NumeraDocumento = mNumeraDocumento;
            mOrdineProduzioneEntity.OpzioniDocumento.RegistraDocumento = mRegistraDocumento;

            ProdottiArticoli articoli = prodottoPF;
            mOrdineProduzioneEntity.GestitoLotti = articoli.GestitoLotti;
            mOrdineProduzioneEntity.LottiAutomatici = articoli.LottiAutomatici;
            mOrdineProduzioneEntity.ClasseNumerazioneLotti = articoli.ClasseNumerazioneLotti;
            if (mOrdineProduzioneEntity.GestitoLotti && mOrdineProduzioneEntity.LottiAutomatici && !string.IsNullOrWhiteSpace(mOrdineProduzioneEntity.ClasseNumerazioneLotti))
            {
                ClasseNumerazioneLotti clsNL = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, mOrdineProduzioneEntity.ClasseNumerazioneLotti);
                mOrdineProduzioneEntity.LottiCaricoAutomatico = clsNL.CaricoAutomatico;
                mOrdineProduzioneEntity.LottiScaricoAutomatico = clsNL.ScaricoAutomatico;
            }
            mOrdineProduzioneEntity.GestitoMatricole = articoli.GestitoMatricole;
            mOrdineProduzioneEntity.MatricoleAutomatiche = articoli.MatricoleAutomatiche;
            mOrdineProduzioneEntity.ClasseNumerazioneMatricole = articoli.ClasseNumerazioneMatricole;
            if (mOrdineProduzioneEntity.GestitoMatricole)
            {
                ClasseNumerazioneMatricole clsNM = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, mOrdineProduzioneEntity.ClasseNumerazioneMatricole);
                mOrdineProduzioneEntity.MatricoleCaricoAutomatico = clsNM.CaricoAutomatico;
                mOrdineProduzioneEntity.MatricoleScaricoAutomatico = clsNM.ScaricoAutomatico;
            }
            mOrdineProduzioneEntity.GestitoVarianti = articoli.GestitoVarianti;
            mOrdineProduzioneEntity.NumeroVarianti = articoli.NumeroVarianti;

            mOrdineProduzioneEntity.RigaImportata = true;

            mOrdineProduzioneEntity.SetParametriDistintaBase(paramsADBase);

            // Inserisco il num riga documento collegato e il tipo documento collegato che devono esserci sempre, anche se il numero/data documento collegato
            //   lo riservo per l'entity del documento finale che lo stampa.
            mOrdineProduzioneEntity.TipoDocumentoCollegato = rigaProdottoFinito.TipoDocumento;

            //Piano pianificazione (impegni clienti)
            RigaDettaglioMovimentazioneBase rigaDettMov = null;
            int nrDettaglioMov = 1;
            // With detail, location or variant handling, every input becomes its own head detail,
            // numbered 1, 2, 3, with one evasion row each.
            if (mOrdineProduzioneEntity.GestitoDettagliOrUbicazioni || mOrdineProduzioneEntity.GestitoVarianti)
            {
                //Preparo le righe dettaglio movimentazione, raggruppando eventuali righe di input relative allo stesso dettaglio
                // Viene applicata la deroga del tipo documento atteso che i dettagli precedenti siano gia' stati emessi su nuova riga
                //  indipendentemente dal dettaglio movimentazione riferito
                foreach (RigaDettaglioMovimentazioneBase dettaglioMov in dettagliMovimentazioneTesta)
                {
                    // Preparo la riga dettaglio movimentazione
                    rigaDettMov = new RigaDettaglioMovimentazioneBase();

                    List<string> fieldsToIgnore = new List<string>();
                    fieldsToIgnore.Add("TipoDocumento");
                    fieldsToIgnore.Add("IdDocumento");
                    fieldsToIgnore.Add("IdRiga");
                    fieldsToIgnore.Add("NrDettaglio");
                    fieldsToIgnore.Add("NrDettaglioMovimentazione");
                    fieldsToIgnore.Add("Articolo");
                    fieldsToIgnore.Add("FlagQtaDisponibile");
                    fieldsToIgnore.Add("DettaglioFittizioDaImportazione");
                    fieldsToIgnore.Add("Precompilato");
                    fieldsToIgnore.Add("State");

                    EntityMapper.Copy(dettaglioMov, rigaDettMov, fieldsToIgnore);

                    // The article is the order's finished product, whatever the input carries.
                    rigaDettMov.Articolo = mOrdineProduzioneEntity.ProdottoFinito;
                    rigaDettMov.IdDocumento = mOrdineProduzioneEntity.IdDocumento;
                    rigaDettMov.IdRiga = 1;
                    rigaDettMov.NrDettaglio = 1;
                    rigaDettMov.NrDettaglioMovimentazione = nrDettaglioMov;
                    if (mOrdineProduzioneEntity.LottiCaricoAutomatico && mOrdineProduzioneEntity.CaricaDettagliAutomaticiTestaOP && string.IsNullOrWhiteSpace(rigaDettMov.Lotto) && rigaDettMov.IdLotto == 0)
                    {
                        rigaDettMov.Lotto = "<Da Assegnare>";
                    }
                    if (mOrdineProduzioneEntity.MatricoleCaricoAutomatico && mOrdineProduzioneEntity.CaricaDettagliAutomaticiTestaOP && string.IsNullOrWhiteSpace(rigaDettMov.Matricola) && rigaDettMov.IdMatricola == 0)
                    {
                        rigaDettMov.Matricola = "<Da Assegnare>";
                    }
                    rigaDettMov.FlagQtaDisponibile = mOrdineProduzioneEntity.CausaleMagazzino_FlagQtaDisponibile;
                    // The fictitious-import flag is recomputed, not taken from the input. It is
                    // true only with automatic lot or serial loading,
                    // CaricaDettagliAutomaticiTestaOP and a fictitious input.
                    rigaDettMov.DettaglioFittizioDaImportazione = (mOrdineProduzioneEntity.LottiCaricoAutomatico || mOrdineProduzioneEntity.MatricoleCaricoAutomatico) && mOrdineProduzioneEntity.CaricaDettagliAutomaticiTestaOP && dettaglioMov.IsDettaglioFittizio;
                    rigaDettMov.Precompilato = !dettaglioMov.IsDettaglioFittizio;
                    rigaDettMov.State = EntityState.Modified;

                    // Aggiungo il detaglio sulla testata dell'ordine
                    mOrdineProduzioneEntity.DettagliMovimentazioneTesta.Add(rigaDettMov);

                    // Aggiungo il dettaglio sulla tabella del dettaglio evaso
                    RigaDettaglioEvasioneCommon dettaglioEvaso = new RigaDettaglioEvasioneCommon();
                    dettaglioEvaso.IdRiga = 1;
                    dettaglioEvaso.NrDettaglio = 1;
                    dettaglioEvaso.NrDettaglioMovimentazione = nrDettaglioMov;
                    dettaglioEvaso.NrDettaglioEvasione = 1;
                    // Each evasion row links this head detail to the input's own linked document,
                    // row and detail numbers.
                    dettaglioEvaso.TipoDocumentoCollegato = dettaglioMov.TipoDocumentoCollegato;
                    dettaglioEvaso.IdDocumentoCollegato = dettaglioMov.IdDocumentoCollegato;
                    dettaglioEvaso.IdRigaDocumentoCollegato = dettaglioMov.IdRigaDocumentoCollegata;
                    dettaglioEvaso.NrDettaglioDocumentoCollegato = dettaglioMov.NrDettaglioCollegato;
                    dettaglioEvaso.NrDettaglioMovimentazioneDocumentoCollegato = dettaglioMov.NrDettaglioMovCollegato;
                    dettaglioEvaso.NrDettaglioEvasioneDocumentoCollegato = 1;
                    dettaglioEvaso.QtaDettaglio = dettaglioMov.QtaDettaglio;
                    dettaglioEvaso.QtaDettaglioBase = dettaglioMov.QtaDettaglioBase;
                    dettaglioEvaso.State = EntityState.Modified;

                    mOrdineProduzioneEntity.DettaglioEvasioneTesta.Add(dettaglioEvaso);
                    ++nrDettaglioMov;
                }
            }
            else
            {
                // Without such handling, the inputs are grouped by IdRiga and NrDettaglio, and
                // only the first group, with summed quantities, forms the single head detail.
                // First throws on an empty list.
                RigaDettaglioMovimentazioneBase dettaglioGruppato = dettagliMovimentazioneTesta.GroupBy(a => new
                {
                    a.IdRiga,
                    a.NrDettaglio
                }).Select(b => new RigaDettaglioMovimentazioneBase
                {
                    IdRiga = b.First().IdRiga,
                    FattoreConversione = b.First().FattoreConversione,
                    QtaDettaglio = b.Sum(c => c.QtaDettaglio),
                    QtaDettaglioBase = b.Sum(c => c.QtaDettaglioBase),
                    Attributo = b.First().Attributo,
                    Commessa = b.First().Commessa,
                    SottoCommessa = b.First().SottoCommessa,
                    RigaSostituita = b.First().RigaSostituita,
                    DettaglioSostituzione = b.First().DettaglioSostituzione,
                    DettaglioFittizioDaImportazione = b.First().DettaglioFittizioDaImportazione,
                    Precompilato = !b.First().IsDettaglioFittizio,
                    TipoDocumentoCollegato = b.First().TipoDocumentoCollegato,
                    IdDocumentoCollegato = b.First().IdDocumentoCollegato,
                    IdRigaDocumentoCollegata = b.First().IdRigaDocumentoCollegata,
                    NrDettaglioCollegato = b.First().NrDettaglioCollegato,
                    NrDettaglioMovCollegato = b.First().NrDettaglioMovCollegato,
                }).ToList().First();

                // Preparo la riga dettaglio movimentazione
                rigaDettMov = new RigaDettaglioMovimentazioneBase();
                rigaDettMov.Articolo = mOrdineProduzioneEntity.ProdottoFinito;
                rigaDettMov.IdDocumento = mOrdineProduzioneEntity.IdDocumento;
                rigaDettMov.IdRiga = 1;
                rigaDettMov.NrDettaglio = 1;
                rigaDettMov.NrDettaglioMovimentazione = nrDettaglioMov;
                rigaDettMov.QtaDettaglio = dettaglioGruppato.QtaDettaglio;
                rigaDettMov.QtaDettaglioBase = dettaglioGruppato.QtaDettaglioBase;
                rigaDettMov.FattoreConversione = dettaglioGruppato.FattoreConversione;
                rigaDettMov.IdLotto = dettaglioGruppato.IdLotto;
                rigaDettMov.Lotto = dettaglioGruppato.Lotto;
                rigaDettMov.IdMatricola = dettaglioGruppato.IdMatricola;
                rigaDettMov.Matricola = dettaglioGruppato.Matricola;
                if (mOrdineProduzioneEntity.LottiCaricoAutomatico && mOrdineProduzioneEntity.CaricaDettagliAutomaticiTestaOP && string.IsNullOrWhiteSpace(rigaDettMov.Lotto) && rigaDettMov.IdLotto == 0)
                {
                    rigaDettMov.Lotto = "<Da Assegnare>";
                }
                if (mOrdineProduzioneEntity.MatricoleCaricoAutomatico && mOrdineProduzioneEntity.CaricaDettagliAutomaticiTestaOP && string.IsNullOrWhiteSpace(rigaDettMov.Matricola) && rigaDettMov.IdMatricola == 0)
                {
                    rigaDettMov.Matricola = "<Da Assegnare>";
                }
                rigaDettMov.IdCoordinataX = dettaglioGruppato.IdCoordinataX;
                rigaDettMov.IdCoordinataY = dettaglioGruppato.IdCoordinataY;
                rigaDettMov.IdCoordinataZ = dettaglioGruppato.IdCoordinataZ;
                rigaDettMov.IdCoordinataW = dettaglioGruppato.IdCoordinataW;
                rigaDettMov.IdVariante1 = dettaglioGruppato.IdVariante1;
                rigaDettMov.IdVariante2 = dettaglioGruppato.IdVariante2;
                rigaDettMov.IdVariante3 = dettaglioGruppato.IdVariante3;
                rigaDettMov.IdVariante4 = dettaglioGruppato.IdVariante4;
                rigaDettMov.IdVariante5 = dettaglioGruppato.IdVariante5;
                rigaDettMov.Attributo = dettaglioGruppato.Attributo;
                rigaDettMov.Commessa = dettaglioGruppato.Commessa;
                rigaDettMov.SottoCommessa = dettaglioGruppato.SottoCommessa;
                rigaDettMov.FlagQtaDisponibile = mOrdineProduzioneEntity.CausaleMagazzino_FlagQtaDisponibile;
                rigaDettMov.RigaSostituita = dettaglioGruppato.RigaSostituita;
                rigaDettMov.DettaglioSostituzione = dettaglioGruppato.DettaglioSostituzione;
                rigaDettMov.DettaglioFittizioDaImportazione = (mOrdineProduzioneEntity.LottiCaricoAutomatico || mOrdineProduzioneEntity.MatricoleCaricoAutomatico) && mOrdineProduzioneEntity.CaricaDettagliAutomaticiTestaOP && dettaglioGruppato.IsDettaglioFittizio;
                rigaDettMov.Precompilato = !dettaglioGruppato.IsDettaglioFittizio;
                rigaDettMov.IdDocumentoCollegato = dettaglioGruppato.IdDocumentoCollegato;
                rigaDettMov.IdRigaDocumentoCollegata = dettaglioGruppato.IdRigaDocumentoCollegata;
                rigaDettMov.TipoDocumentoCollegato = dettaglioGruppato.TipoDocumentoCollegato;
                // This branch also copies the linked detail and movement numbers onto the head
                // detail itself.
                rigaDettMov.NrDettaglioCollegato = dettaglioGruppato.NrDettaglioCollegato;
                rigaDettMov.NrDettaglioMovCollegato = dettaglioGruppato.NrDettaglioMovCollegato;
                rigaDettMov.State = EntityState.Modified;

                // Aggiungo il detaglio sulla testata dell'ordine
                mOrdineProduzioneEntity.DettagliMovimentazioneTesta.Add(rigaDettMov);


                // Every input gets its own evasion row, numbered from 1, and all of them point to
                // the single head detail.
                int i = 1;
                foreach (RigaDettaglioMovimentazioneBase dettaglio in dettagliMovimentazioneTesta)
                {
                    // Preparo l'entity della riga di collegamento
                    RigaDettaglioEvasioneCommon dettaglioEvaso = new RigaDettaglioEvasioneCommon();
                    dettaglioEvaso.IdRiga = 1;
                    dettaglioEvaso.NrDettaglio = 1;
                    dettaglioEvaso.NrDettaglioMovimentazione = nrDettaglioMov;
                    dettaglioEvaso.NrDettaglioEvasione = i;
                    dettaglioEvaso.TipoDocumentoCollegato = dettaglio.TipoDocumentoCollegato;
                    dettaglioEvaso.IdDocumentoCollegato = dettaglio.IdDocumentoCollegato;
                    dettaglioEvaso.IdRigaDocumentoCollegato = dettaglio.IdRigaDocumentoCollegata;
                    dettaglioEvaso.NrDettaglioDocumentoCollegato = dettaglio.NrDettaglioCollegato;
                    dettaglioEvaso.NrDettaglioMovimentazioneDocumentoCollegato = dettaglio.NrDettaglioMovCollegato;
                    dettaglioEvaso.NrDettaglioEvasioneDocumentoCollegato = 1;
                    dettaglioEvaso.QtaDettaglio = dettaglio.QtaDettaglio;
                    dettaglioEvaso.QtaDettaglioBase = dettaglio.QtaDettaglioBase;
                    dettaglioEvaso.State = EntityState.Modified;

                    // Inserisco le informazioni del collegamento
                    mOrdineProduzioneEntity.DettaglioEvasioneTesta.Add(dettaglioEvaso);
                    ++i;
                }
            }
        }

        private RigaDocumentoBase PrepareRigaFittiziaTestaOrdine(RigaPropostaAnalisiFabbisogni rigaProdottoFinito)
        {
            RigaDocumentoBase result = new RigaDocumentoBase();

            result.Articolo = rigaProdottoFinito.CodiceFiglio;
            result.Quantita = rigaProdottoFinito.QuantitaProposta;
            result.UnitaMisura = rigaProdottoFinito.UnitaMisura;
            result.IdRiga = 1;

            return result;
        }

        /// <summary>
        /// Explodes the bill for the header line with the StatoAvanzamentoLavori report valuation
        /// and passes the resulting lines and phases to FillRigheOrdine. A null result adds nothing
        /// and skips the totals.
        /// </summary>
        protected virtual void EsplodeDistinta(RigaDocumentoBase rigaFittiziaTestaOrdine, List<RigaPropostaAnalisiFabbisogniDettaglio> dettagliMovimentazioneTesta)
        {
            EsplosioneDistintaBaseEntityDataInfoProduzione esplosioneResult = AlbeTorProduzione.GetEsplosioneDistintaBase(this.AlbeTor, this.mOrdineProduzioneEntity, rigaFittiziaTestaOrdine, TipoValorizzazioneProdottoFinitoSemilavoratiReport.StatoAvanzamentoLavori);
            if (esplosioneResult != null)
            {
                this.FillRigheOrdine(esplosioneResult.RigheDocumentoResult.Cast<RigaDocumentoOrdineProduzioneLegamiResult>().ToList(),
                    esplosioneResult.RigheFaseDocumentoResult.Cast<RigaFaseDistintaBaseResult>().ToList(), dettagliMovimentazioneTesta);
            }
        }

        /// <summary>
        /// Works the same as the overload above, with the configuration id also passed to the
        /// explosion.
        /// </summary>
        protected virtual void EsplodeDistinta(RigaDocumentoBase rigaFittiziaTestaOrdine, List<RigaPropostaAnalisiFabbisogniDettaglio> dettagliMovimentazioneTesta, int idConfigurazione)
        {
            EsplosioneDistintaBaseEntityDataInfoProduzione esplosioneResult = AlbeTorProduzione.GetEsplosioneDistintaBase(this.AlbeTor, this.mOrdineProduzioneEntity, rigaFittiziaTestaOrdine, idConfigurazione, TipoValorizzazioneProdottoFinitoSemilavoratiReport.StatoAvanzamentoLavori);
            if (esplosioneResult != null)
            {
                FillRigheOrdine(esplosioneResult.RigheDocumentoResult.Cast<RigaDocumentoOrdineProduzioneLegamiResult>().ToList(),
                    esplosioneResult.RigheFaseDocumentoResult.Cast<RigaFaseDistintaBaseResult>().ToList(), dettagliMovimentazioneTesta);
            }
        }

        protected virtual void EsplodeDistinta(RigaDocumentoBase rigaFittiziaTestaOrdine, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneTesta, GeneraOrdineProdizione rigaProdottoFinito)
        {
            // The explosion parameters are read for document type ORDP in the production family.
            ParametriEsplosioneDistintaBase paramEspDistBase = DistintaBase.AlbeTorDistintaBase.GetParametriEsplosioneDistintaBase(this.AlbeTor, "ORDP", TipoFamigliaDocumento.Produzione);
            // The row's valuation type is cast by numeric value to the report valuation enum the
            // explosion expects.
            EsplosioneDistintaBaseEntityDataInfoProduzione esplosioneResult = AlbeTorProduzione.GetEsplosioneDistintaBase(this.AlbeTor, this.mOrdineProduzioneEntity,
                rigaFittiziaTestaOrdine, rigaProdottoFinito, paramEspDistBase, (TipoValorizzazioneProdottoFinitoSemilavoratiReport)rigaProdottoFinito.TipoValorizzazioneProdottoFinito);
            if (esplosioneResult != null)
            {
                this.FillRigheOrdine(esplosioneResult.RigheDocumentoResult.Cast<RigaDocumentoOrdineProduzioneLegamiResult>().ToList(),
                    esplosioneResult.RigheFaseDocumentoResult.Cast<RigaFaseDistintaBaseResult>().ToList(), dettagliMovimentazioneTesta);
            }
        }

        /// <summary>
        /// Adds the explosion result to the entity in this order: the lines, the optional
        /// linked-article notes, the optional reference note, the phases, and finally the totals.
        /// The notes come after the lines because their Sequenza and IdRiga are the maximum plus
        /// one over the lines already present.
        /// </summary>
        protected virtual void FillRigheOrdine(List<RigaDocumentoOrdineProduzioneLegamiResult> righeLegamiResult, List<RigaFaseDistintaBaseResult> righeFasiResult, List<RigaPropostaAnalisiFabbisogniDettaglio> dettagliMovimentazioneTesta)
        {
            MessageList messages = new MessageList();
            RigaLegamiDocumentoOrdineProduzione rigaLegamiOp = null;

            for (int i = 0; i <= righeLegamiResult.Count() - 1; i++)
            {
                rigaLegamiOp = (RigaLegamiDocumentoOrdineProduzione)mOrdineProduzioneEntity.RigheDocumento.CreateRow();

                // Note lines take only type and description, plus whatever numbering CreateRow
                // gives them. Every other line is filled by the entity from its result line.
                if (righeLegamiResult[i].TipoFiglio == TipoRigaLegameDistintaBase.Nota)
                {
                    rigaLegamiOp.TipoFiglio = TipoRigaLegameDistintaBase.Nota;
                    rigaLegamiOp.Descrizione = righeLegamiResult[i].Descrizione;
                }
                else
                {
                    this.mOrdineProduzioneEntity.SetRigaLegamiDocumentoOrdineProduzione(rigaLegamiOp, righeLegamiResult[i]);
                }
                // Here a line is added after it is filled, unlike in PrepareLegamiOrdine.
                mOrdineProduzioneEntity.RigheDocumento.Add(rigaLegamiOp);
            }

            // The linked-article notes run before the reference note, so when both options are on,
            // the reference note is the last line. Both steps read the first head detail, so the
            // list needs at least one entry when either option is on and the order has lines.
            if (mGeneraNoteCollegateArticoli)
            {
                InserisciNoteCollegateArticoli(dettagliMovimentazioneTesta);
            }

            if (mGeneraNoteRiferimentoDocumenti)
            {
                InserisciNoteRiferimento(dettagliMovimentazioneTesta);
            }

            RigaFaseOrdineProduzione rigaFaseOp = null;

            // Phase rows are filled entirely by the entity from each result phase, in result
            // order.
            for (int i = 0; i <= righeFasiResult.Count() - 1; i++)
            {
                rigaFaseOp = (RigaFaseOrdineProduzione)mOrdineProduzioneEntity.GetRigheFasi<RigaFaseOrdineProduzione>().CreateRow();
                // Each phase row is added to the phase collection before the entity fills it.
                mOrdineProduzioneEntity.GetRigheFasi<RigaFaseOrdineProduzione>().Add(rigaFaseOp);

                this.mOrdineProduzioneEntity.SetRigaFasiDocumentoOrdineProduzione(rigaFaseOp, righeFasiResult[i]);
            }

            // Forzo un ricalcolo finale del documento
            CalcolaTotali();
        }

        /// <summary>
        /// Works the same as the overload above, for head details of type
        /// RigaDettaglioMovimentazioneBase from the GeneraOrdineProdizione path.
        /// </summary>
        protected virtual void FillRigheOrdine(List<RigaDocumentoOrdineProduzioneLegamiResult> righeLegamiResult, List<RigaFaseDistintaBaseResult> righeFasiResult, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneTesta)
        {
            MessageList messages = new MessageList();
            RigaLegamiDocumentoOrdineProduzione rigaLegamiOp = null;

            for (int i = 0; i <= righeLegamiResult.Count() - 1; i++)
            {
                rigaLegamiOp = (RigaLegamiDocumentoOrdineProduzione)mOrdineProduzioneEntity.RigheDocumento.CreateRow();

                if (righeLegamiResult[i].TipoFiglio == TipoRigaLegameDistintaBase.Nota)
                {
                    rigaLegamiOp.TipoFiglio = TipoRigaLegameDistintaBase.Nota;
                    rigaLegamiOp.Descrizione = righeLegamiResult[i].Descrizione;
                }
                else
                {
                    this.mOrdineProduzioneEntity.SetRigaLegamiDocumentoOrdineProduzione(rigaLegamiOp, righeLegamiResult[i]);
                }
                mOrdineProduzioneEntity.RigheDocumento.Add(rigaLegamiOp);
            }

            if (mGeneraNoteCollegateArticoli)
            {
                InserisciNoteCollegateArticoli(dettagliMovimentazioneTesta);
            }

            if (mGeneraNoteRiferimentoDocumenti)
            {
                InserisciNoteRiferimento(dettagliMovimentazioneTesta);
            }

            RigaFaseOrdineProduzione rigaFaseOp = null;

            for (int i = 0; i <= righeFasiResult.Count() - 1; i++)
            {
                rigaFaseOp = (RigaFaseOrdineProduzione)mOrdineProduzioneEntity.GetRigheFasi<RigaFaseOrdineProduzione>().CreateRow();
                mOrdineProduzioneEntity.GetRigheFasi<RigaFaseOrdineProduzione>().Add(rigaFaseOp);

                this.mOrdineProduzioneEntity.SetRigaFasiDocumentoOrdineProduzione(rigaFaseOp, righeFasiResult[i]);
            }

            // Forzo un ricalcolo finale del documento
            CalcolaTotali();
        }

        #endregion //  -- Prepara dati per il salvataggio

        /// <summary>
        /// Reads the first bill head for an article code and an exact revision, with the article's
        /// TipoArticoloProduzione joined in as TipoFiglio. The left join keeps the head even when
        /// there is no article record. An empty table means no such bill.
        /// </summary>
        private DataTable GetDistintaBaseTesta(ProdottiArticoli prodottoArticolo, int idRevisione)
        {
            StringBuilder sqlGetDBaseTesta = new StringBuilder();
            DataParameters parametriGetDBaseTesta = new DataParameters();
            DataDB dbGetDBaseTesta = DataDBFactory.DBCreate();

            sqlGetDBaseTesta.Append("SELECT TOP 1 AA.TipoArticoloProduzione AS TipoFiglio, DT.* ");
            sqlGetDBaseTesta.Append("FROM PRDDistintaTesta DT ");
            sqlGetDBaseTesta.Append("LEFT OUTER JOIN MAGAnagraficaArticoli AA ");
            sqlGetDBaseTesta.Append("ON DT.CodDistinta = AA.CodArt ");
            sqlGetDBaseTesta.Append("WHERE DT.CodDistinta = @Figlio AND DT.IdRevisione = @IdRevisione ");
            parametriGetDBaseTesta.Add(new DataParameter("Figlio", DataType.String, prodottoArticolo.CodiceProdotto));
            parametriGetDBaseTesta.Add(new DataParameter("IdRevisione", DataType.Int, idRevisione));

            DataTable distintaBase = new DataTable();
            dbGetDBaseTesta.ExecuteRead(distintaBase, sqlGetDBaseTesta.ToString(), parametriGetDBaseTesta);

            return distintaBase;
        }

        /// <summary>
        /// Performs the same read by bill id. PrepareTestaOrdine uses the row for the valuation
        /// type, the source deposit and the ratio quantity, and treats an empty table as no bill
        /// found.
        /// </summary>
        private DataTable GetDistintaBaseTesta(int idDistintaBase)
        {
            StringBuilder sqlGetDBaseTesta = new StringBuilder();
            DataParameters parametriGetDBaseTesta = new DataParameters();
            DataDB dbGetDBaseTesta = DataDBFactory.DBCreate();

            sqlGetDBaseTesta.Append("SELECT TOP 1 AA.TipoArticoloProduzione AS TipoFiglio, DT.* ");
            sqlGetDBaseTesta.Append("FROM PRDDistintaTesta DT ");
            sqlGetDBaseTesta.Append("LEFT OUTER JOIN MAGAnagraficaArticoli AA ");
            sqlGetDBaseTesta.Append("ON DT.CodDistinta = AA.CodArt ");
            sqlGetDBaseTesta.Append("WHERE DT.IdDistinta = @IdDistintaBase ");
            parametriGetDBaseTesta.Add(new DataParameter("IdDistintaBase", DataType.Int, idDistintaBase));

            DataTable distintaBase = new DataTable();
            dbGetDBaseTesta.ExecuteRead(distintaBase, sqlGetDBaseTesta.ToString(), parametriGetDBaseTesta);

            return distintaBase;
        }
    }
}
