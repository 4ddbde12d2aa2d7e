/*
 * Adjusts document rows while the importer builds a target document. ImpostaRigheMPS gives
 * production rows their load causal and deposit. The SetRighe… methods fill detail entities from a
 * source DataRow through the shared FillEntityFromDataRow helper. ImpostaRigheOrdineLavorazione
 * walks the rows of a work order in document order and remembers the last MaterialeDelCommittente
 * row, so the linked rows after it can rescale their quantities; material costs come from
 * CalcolaConsuntivoMP. When the conditions at the end match, phase and billable rows are then
 * removed.
 */
using System.Collections.Generic;
using Pellarex.Enum;
using System.Data.Common;
using Pellarex.Acquisti;
using Pellarex.Agenti;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Intrastat;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.Qualita;
using Pellarex.Terzisti;
using Pellarex.Vendite;
using System.Linq;
using System.Data;
using Pellarex.Fido;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Importatore
{
    public partial class ImportatoreEngine : ModalEngineBase
    {
        #region Documento
        /// <summary>
        /// Sets the first movement of a production row: causal from the company production
        /// parameters, and a deposit that may come from a quality inspection class.
        /// </summary>
        protected virtual void ImpostaRigheMPS(RigaDocumentoBase riga, DataRow r)
        {
            var parametriAziendaProduzione = AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);
            // Causale movimentazione
            riga.Causale1 = parametriAziendaProduzione.CausaleCaricoPF;
            // The causal is read as of the document date, and its available-quantity sign, value
            // flag and deposit-to-deposit flag are copied so the row matches the causal.
            var oCausalMagazzinoResult = Pellarex.Common.AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, riga.Causale1, Entity.DataDocumento);
            riga.Causale1_FlagQtaDisponibile = oCausalMagazzinoResult.CausaleMagazzino.FlagQtaDisponibile;
            riga.Causale1_MovimentoAValore = oCausalMagazzinoResult.CausaleMagazzino.MovimentoAValore;
            riga.Causale1_MovimentoDaDepositoADeposito = oCausalMagazzinoResult.CausaleMagazzino.MovimentoDaDepositoADeposito;

            // Uses the inspection class only when the quality module is licensed and the source
            // row has a non-zero class id; if that class is not valid, Deposito1 is left as it was
            // rather than set to the production load deposit.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita) && r.GetField<int>("IdClasseCollaudo") != 0)
            {
                var oClasse = Qualita.AlbeTorGestioneQualita.GetClasseCollaudo(AlbeTor, r.GetField<int>("IdClasseCollaudo"));
                if (oClasse.IsValid)
                {
                    ((RigaDocumentoOrdineDaCliente)riga).DepositoDefault = riga.Deposito1;
                    // The previous Deposito1 is first kept in DepositoDefault (the row is cast to
                    // RigaDocumentoOrdineDaCliente for this), then replaced by the class's
                    // acceptance deposit.
                    riga.Deposito1 = oClasse.DepositoAccettazione;
                }
            }
            else
            {
                riga.Deposito1 = parametriAziendaProduzione.DepositoCaricoPF;
            }
            // Reads the chosen deposit back so Deposito1 takes the code the lookup returns, along
            // with its location settings (locations managed, coordinate count, optional
            // locations).
            var oDeposito = AlbeTorCommon.GetDeposito(AlbeTor, riga.Deposito1);
            riga.Deposito1 = oDeposito.CodiceDeposito;
            riga.Deposito1_GestisceUbicazioni = oDeposito.GestisceUbicazioni;
            riga.Deposito1_NumeroCoordinate = oDeposito.NumeroCoordinate;
            riga.Deposito1_UbicazioniFacoltative = oDeposito.UbicazioniFacoltative;
        }
        #endregion

        #region Righe
        /// <summary>
        /// Fills the imported volume only for rows that carry goods; note, time-tracking,
        /// fixed-value and Intrastat rows are skipped.
        /// </summary>
        private void ImpostaVolumeArticoloDaImportazione(DataRow r, RigaDocumentoOperativo riga)
        {
            if (riga.TipoRiga != TipoRigaDocumento.Nota
                && riga.TipoRiga != TipoRigaDocumento.RilieviTemporali
                && riga.TipoRiga != TipoRigaDocumento.ValoreFisso
                && riga.TipoRiga != TipoRigaDocumento.Intrastat)
            {
                var oVendita = riga as RigaDocumentoOrdineDaCliente;
                if (oVendita != null)
                {
                    // The volume is the per-unit value times the quantity still to fulfil, for
                    // example 0.5 × 4 = 2.0; rows of any type other than the two checked here stay
                    // unchanged.
                    oVendita.ImportatoreVolume = r.GetField<decimal>("ImportatoreVolume") * r.GetField<decimal>("QtaDaEvadere");
                }

                var oTerzisti = riga as RigaDocumentoOrdineDiLavorazione;
                if (oTerzisti != null)
                {
                    oTerzisti.ImportatoreVolume = r.GetField<decimal>("ImportatoreVolume") * r.GetField<decimal>("QtaDaEvadere");
                }
            }
        }

        /// <summary>
        /// Builds one agent detail from the source row at column position indexOf, skipping the
        /// properties in mProprietaEscluse, and appends it to the caller's list.
        /// </summary>
        protected virtual void SetRigheAgentiEntity(List<RigaDettaglioAgenti> dettaglioAgenti, DataRow r, int indexOf)
        {
            var oRiga = new RigaDettaglioAgenti();
            Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(oRiga, r, indexOf, mProprietaEscluse);
            dettaglioAgenti.Add(oRiga);
        }

        protected virtual void SetRigheServiziTrasportoEntity(DataRow r, int indexOf)
        {
            // The transport service row is created and added to the entity's collection before it
            // is filled.
            var oRiga = mDocumentoOperativoEntity.RigheServiziTrasporto.CreateRow();
            mDocumentoOperativoEntity.RigheServiziTrasporto.Add(oRiga);
            // Unlike the other detail builders, this one excludes only IdDoc, IdRiga and NrRiga,
            // so those identifiers are not copied from the source row.
            var oPropertyToRemove = new List<string>(new string[] { "IdDoc", "IdRiga", "NrRiga" });
            Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(oRiga, r, indexOf, oPropertyToRemove);
        }

        /// <summary>
        /// Carica i parametri di evasione dalle righe di evasione del documento
        /// </summary>
        /// <param name="dettaglioEvasione"></param>
        /// <param name="r"></param>
        /// <param name="indexOf"></param>
        protected virtual void SetRigheDettaglioEvasioneEntity(List<RigaDettaglioEvasioneCommon> dettaglioEvasione, DataRow r, int indexOf)
        {
            var oRiga = new RigaDettaglioEvasioneCommon();
            Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(oRiga, r, indexOf, mProprietaEscluse);
            dettaglioEvasione.Add(oRiga);
        }

        /// <summary>
        /// Carica i parametri di movimentazione dalle righe di movimentazione del documento
        /// </summary>
        /// <param name="dettaglioMovimentazione"></param>
        /// <param name="r"></param>
        /// <param name="indexOf"></param>
        protected virtual void SetRigheDettaglioMovimentazioneEntity(List<RigaDettaglioMovimentazioneBase> dettaglioMovimentazione, DataRow r, int indexOf)
        {
            var oRiga = new RigaDettaglioMovimentazioneBase();
            Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(oRiga, r, indexOf, mProprietaEscluse);
            // For a supplier order confirmation turned into a return, or a customer/supplier order
            // turned into a reload row, the available-quantity sign is set to Nessuno after the
            // fill, overriding the imported value.
            if ((mSource == TipologiaDocumento.ConfermaOrdineFornitore && (mDestination == TipologiaDocumento.DocumentoReso || mDestination == TipologiaDocumento.DocumentoResoTerzista)) ||
                (mSource == TipologiaDocumento.OrdineDaClienteFornitore && (mDestination == TipologiaDocumento.RigaDocumentoRicaricoCausaleSuRiga || mDestination == TipologiaDocumento.RigaDocumentoRicaricoCausaleCommessa)))
            {
                oRiga.FlagQtaDisponibile = Segno.Nessuno;
            }

            dettaglioMovimentazione.Add(oRiga);
        }

        /// <summary>
        /// Relies on row order: a MaterialeDelCommittente row records its quantity, quantity to
        /// fulfil and id, and later Articolo or RilieviTemporali rows whose RigaCollegata matches
        /// that id get QuantitaDaEvadere = Quantita / PF quantity × PF quantity to fulfil.
        /// </summary>
        protected virtual void ImpostaRigheOrdineLavorazione(DocumentoOperativoEntity mDocumentoOperativoEntity)
        {
            ParametriAziendaTerzisti parametriAziendaTerzisti = AlbeTorCommon.GetParametriAziendaTerzisti(AlbeTor);
            // The start values 1, 1 and 0 mean no rescaling happens until a
            // MaterialeDelCommittente row has been met, because the id check requires a non-zero
            // id.
            decimal oQuantitaOrdineMateriaPrima = 1;
            decimal oQuantitaOrdineProdottoFinitoTotaleDaEvadere = 1;
            int oIdRigaProdottoFinito = 0;
            // The same list is used for the adjustments and for the final removal.
            var righeDocumento = mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>();
            foreach (var riga in righeDocumento)
            {
                switch (riga.TipoRiga)
                {
                    case TipoRigaDocumento.Articolo:
                        if (parametriAziendaTerzisti.ValorizzaAConsuntivo)
                        {
                            // With end-of-job valuation, raw-material rows take their unit value
                            // from CalcolaConsuntivoMP.
                            riga.ValoreUnitario = CalcolaConsuntivoMP(riga);
                        }
                        // Solo se destinazione documento di carico
                        if (Entity.Destination == TipologiaDocumento.ConfermaOrdineFornitore)
                        {
                            // For a subcontractor's product inflow, the unloading deposit moves
                            // into the first movement with the raw-material unload causal, and the
                            // second movement is cleared so only one movement remains.
                            if (Entity.EntrataProdottiTerzista)
                            {
                                // Applico le impostazioni deposito di scarico dalle modalità di lavoro
                                riga.Deposito1 = riga.Deposito2;
                                riga.Deposito1_GestisceUbicazioni = riga.Deposito2_GestisceUbicazioni;
                                riga.Deposito1_NumeroCoordinate = riga.Deposito2_NumeroCoordinate;
                                riga.Deposito1_UbicazioniFacoltative = riga.Deposito2_UbicazioniFacoltative;
                                mDocumentoOperativoEntity.SetCausale1DepositoRiga(riga,
                                    Pellarex.Common.AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, parametriAziendaTerzisti.CausaleScaricoMateriaPrima, mDocumentoOperativoEntity.DataRegistrazione));
                                riga.Causale2 = string.Empty;
                                riga.Deposito2 = string.Empty;
                                riga.Causale2_FlagQtaDisponibile = Segno.Nessuno;
                                riga.Causale2_MovimentoDaDepositoADeposito = false;

                                if (riga.RigaCollegata == oIdRigaProdottoFinito && oIdRigaProdottoFinito != 0)
                                {
                                    // Example: the finished product row has Quantita 10 and
                                    // QuantitaDaEvadere 4; a linked row with Quantita 25 gets 25 /
                                    // 10 × 4 = 10.
                                    riga.QuantitaDaEvadere = (riga.Quantita / oQuantitaOrdineMateriaPrima) * oQuantitaOrdineProdottoFinitoTotaleDaEvadere;
                                }
                            }
                            else
                            {
                                // Otherwise the row becomes a raw-material return: the return
                                // inflow causal is set only when a first deposit was already
                                // present, before that deposit is replaced by the configured
                                // return deposit.
                                if (!string.IsNullOrWhiteSpace(riga.Deposito1))
                                {
                                    mDocumentoOperativoEntity.SetCausale1DepositoRiga(riga,
                                        Pellarex.Common.AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, parametriAziendaTerzisti.CausaleEntrataMateriaPrimaReso, mDocumentoOperativoEntity.DataRegistrazione));
                                }
                                riga.Deposito1 = parametriAziendaTerzisti.DepostioEntrataMateriaPrimaReso;
                                mDocumentoOperativoEntity.SetDeposito1(riga, AlbeTorCommon.GetDeposito(AlbeTor, riga.Deposito1));
                                // The second movement gets the return outflow causal only when one
                                // is configured; the row is then marked as a subcontractor return
                                // through its purchase row type.
                                if (!string.IsNullOrWhiteSpace(parametriAziendaTerzisti.CausaleUscitaMateriaPrimaReso))
                                {
                                    mDocumentoOperativoEntity.SetCausale2Magazzino(riga, AlbeTorCommon.GetCausaliMagazzino(AlbeTor, parametriAziendaTerzisti.CausaleUscitaMateriaPrimaReso));
                                }
                                ((RigaDocumentoAcquisto)riga).ResoTerzista = true;
                            }
                        }
                        break;
                    case TipoRigaDocumento.MaterialeDelCommittente:
                        // The committente material row is turned into an ordinary article row and
                        // becomes the reference finished product for the linked rows that follow
                        // it.
                        riga.TipoRiga = TipoRigaDocumento.Articolo;
                        oQuantitaOrdineMateriaPrima = riga.Quantita;
                        oQuantitaOrdineProdottoFinitoTotaleDaEvadere = riga.QuantitaDaEvadere;
                        oIdRigaProdottoFinito = riga.IdRiga;
                        if (parametriAziendaTerzisti.ValorizzaAConsuntivo)
                        {
                            // The finished product value is computed from every row of the
                            // document, not only from rows already processed.
                            riga.ValoreUnitario = CalcolaConsuntivoPF(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoOperativo>(), riga);
                        }
                        // Only the first movement is kept for the finished product; the second
                        // causal, deposit and flags are cleared.
                        riga.Causale2 = string.Empty;
                        riga.Deposito2 = string.Empty;
                        riga.Causale2_FlagQtaDisponibile = Segno.Nessuno;
                        riga.Causale2_MovimentoDaDepositoADeposito = false;
                        break;
                    case TipoRigaDocumento.RilieviTemporali:
                        // Time-tracking rows lose their first movement but still get their
                        // quantity to fulfil rescaled when linked to the current finished product.
                        riga.Causale1 = string.Empty;
                        riga.Deposito1 = string.Empty;
                        riga.Causale1_FlagQtaDisponibile = Segno.Nessuno;
                        riga.Causale1_MovimentoDaDepositoADeposito = false;
                        if (riga.RigaCollegata == oIdRigaProdottoFinito && oIdRigaProdottoFinito != 0)
                        {
                            riga.QuantitaDaEvadere = (riga.Quantita / oQuantitaOrdineMateriaPrima) * oQuantitaOrdineProdottoFinitoTotaleDaEvadere;
                        }
                        break;
                    case TipoRigaDocumento.Intrastat:
                        // Intrastat rows keep no first movement.
                        riga.Causale1 = string.Empty;
                        riga.Deposito1 = string.Empty;
                        riga.Causale1_FlagQtaDisponibile = Segno.Nessuno;
                        riga.Causale1_MovimentoDaDepositoADeposito = false;
                        break;
                }
            }

            // Only a work order imported into a supplier order confirmation with end-of-job
            // valuation drops its time-tracking rows and every row flagged DaFatturare.
            if (Entity.Source == TipologiaDocumento.OrdineLavorazione &&
                Entity.Destination == TipologiaDocumento.ConfermaOrdineFornitore
                && parametriAziendaTerzisti.ValorizzaAConsuntivo)
            {
                // elimina le righe delle fasi
                foreach (var riga in righeDocumento.Where(a => a.TipoRiga == TipoRigaDocumento.RilieviTemporali || a.DaFatturare == true).ToList())
                {
                    // Iterating over a ToList copy lets rows be removed from righeDocumento
                    // without changing the sequence being enumerated.
                    righeDocumento.Remove(riga);
                }
            }
        }

        /// <summary>
        /// Computes a raw material unit value using the cost type chosen on the work-order row,
        /// then converts it into the row's unit of measure.
        /// </summary>
        private decimal CalcolaConsuntivoMP(RigaDocumentoOperativo riga)
        {
            decimal oValore = default(decimal);
            var oTipoValorizzazione = ((RigaDocumentoOrdineDiLavorazione)riga).TipoValorizzazioneCosto;
            var data = DBHelper.NullDateValue;
            // The reference date is the parent's registration date when the parent document date
            // is set, otherwise the user's application date.
            if (!DBHelper.IsNullDate(Entity.DataDocumentoPadre))
            {
                data = Entity.DataRegistrazionePadre;
            }
            else
            {
                data = UserContext.Current.DataApplicazione;
            }

            // Product data for the article at that date supplies the purchase cost and the
            // purchase and base units used below.
            var prodottiOperativi = AlbeTorCommon.GetProdottiArticoli(AlbeTor, riga.Articolo, data);
            var articoloMagazzinoDL = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
            switch (oTipoValorizzazione)
            {
                case TipoValorizzazioneProdottoFinitoSemilavorati.PrezzoOrdine:
                    oValore = riga.ValoreUnitario;
                    break;
                case TipoValorizzazioneProdottoFinitoSemilavorati.CostoStandard:
                    oValore = articoloMagazzinoDL.CostoStandard(riga.Articolo);
                    break;
                case TipoValorizzazioneProdottoFinitoSemilavorati.CostoMedio:
                    // Average cost and last purchase cost are read for the warehouse of Deposito2,
                    // the row's unloading deposit.
                    oValore = articoloMagazzinoDL.CostoMedio(riga.Articolo, AlbeTorCommon.GetDeposito(AlbeTor, riga.Deposito2).Magazzino, data);
                    break;
                case TipoValorizzazioneProdottoFinitoSemilavorati.CostoDA00DellaDittaEsterna:
                    // The external firm's cost is in the purchase unit; when that differs from the
                    // row unit it is multiplied by the purchase-to-row factor, for example 2.00 ×
                    // 12 = 24.00.
                    if (prodottiOperativi.UnitaMisuraAcquisto != riga.UnitaMisura)
                    {
                        decimal oFattoreConversione = articoloMagazzinoDL.FattConvUnMis(riga.Articolo, prodottiOperativi.UnitaMisuraAcquisto, riga.UnitaMisura);
                        oValore = prodottiOperativi.CostoAcquisto * oFattoreConversione;
                    }
                    else
                    {
                        oValore = prodottiOperativi.CostoAcquisto;
                    }
                    break;
                case TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCostoAcquisto:
                    oValore = articoloMagazzinoDL.UltimoCosto(riga.Articolo, AlbeTorCommon.GetDeposito(AlbeTor, riga.Deposito2).Magazzino, data);
                    break;
                default:
                    // Any other cost type values the article as a semi-finished item from its bill
                    // of materials, using the ORDP production explosion parameters for validity
                    // dates and scrap percentages, and Deposito2.
                    var oDistintaBaseDL = CreateDataLayer<DistintaBaseDataLayer>("DistintaBaseDataLayer");
                    var parametriArticoloMateriali = DistintaBase.AlbeTorDistintaBase.GetParametriEsplosioneDistintaBase(AlbeTor, "ORDP", TipoFamigliaDocumento.Produzione);
                    oValore = oDistintaBaseDL.GetValoreSemilavorato(riga.Articolo, riga.IdRevisioneSemilavorato, data, ((RigaDocumentoOrdineDiLavorazione)riga).TipoValorizzazioneCosto, parametriArticoloMateriali.ConsideraDateValidita, parametriArticoloMateriali.ConsideraPercentualiDiScarto, riga.Deposito2);
                    break;
            }
            // Converto il prezzo nella stessa unità del documento
            // Riferimendo al caso di acquisto in base BG e composto con 1 don
            // Se il don e BG il fattore di conversione è 1 su entrambi
            // Se il don è in kg allora Nel documento del magazzino mi porta la quantità in KG ed applico questo prezzo alla quantita di kg e non a quella di BG!!!
            if (prodottiOperativi.UnitaMisuraBase != riga.UnitaMisura && ((RigaDocumentoOrdineDiLavorazione)riga).TipoValorizzazioneCosto != TipoValorizzazioneProdottoFinitoSemilavorati.CostoDA00DellaDittaEsterna)
            {
                // The external firm's cost is left out of this step because its branch already
                // converted it; other values are scaled by the base-to-row factor when the row
                // unit is not the base unit.
                var oFattoreConversione = articoloMagazzinoDL.FattConvUnMis(riga.Articolo, riga.UnitaMisura);
                oValore = oValore * oFattoreConversione;
            }

            // Returns zero when no branch produced a value, since the result starts at
            // default(decimal).
            return oValore;
        }
        #endregion
    }
}
