/*
 * Converts a subcontractor work order into a DDT issued to the supplier, on top of the generic
 * document transformation. Read loads the ValorizzaAConsuntivo flag from the subcontractor
 * parameters. That flag decides whether ValoreUnitario is left out of field copying and whether
 * each destination row gets a freshly computed cost. Only raw-material rows not flagged
 * DaFatturare are carried over, and each new row is marked imported with its totals recomputed.
 * The destination header gets its numbering after the base fills it.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.Vendite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Terzisti
{
    public class TrasformazioneOrdineDiLavorazioneEngine : TrasformazioneDocumentiEngine
    {

        protected bool isFattura;

        #region Costruttori

        protected TrasformazioneOrdineDiLavorazioneEngine(String itemName)
            : base(itemName)
        {
        }

        #endregion

        #region Proprieta'

        protected TrasformazioneDocumentiEntity Entity
        {
            get { return mEntity as TrasformazioneDocumentiEntity; }
        }

        #endregion

        #region Metodi

        /// <summary>
        /// ValorizzaAConsuntivo must be set here, because CampiEsclusiRiga and CreaRigaDocumento
        /// both read it later during the transformation.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            ParametriAziendaTerzisti parTer = AlbeTorCommon.GetParametriAziendaTerzisti(AlbeTor);

            Entity.ValorizzaAConsuntivo = parTer.ValorizzaAConsuntivo;

            return Entity;
        }

        protected override void ImpostaTipiDocumento()
        {
            base.ImpostaTipiDocumento();

            Entity.TipoDocumentoDestinazione = TipologiaDocumento.DDTEmessoAFornitore;
            Entity.TipoDocumentoPartenza = TipologiaDocumento.OrdineLavorazione;
        }

        /// <summary>
        /// Numbering is assigned after the base has filled the header, since
        /// GetNumerazioneDocumento takes the completed destination entity as input.
        /// </summary>
        protected override void CompilaTestaDestinazione()
        {
            base.CompilaTestaDestinazione();

            NumerazioneDocumentoDataLayer dlNumDoc = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            mEntityDestinazione.SetNumerazioneDocumento(dlNumDoc.GetNumerazioneDocumento(mEntityDestinazione), true, true);
        }

        protected override void EffettuaTrasformazione(ResultEntity result)
        {
            base.EffettuaTrasformazione(result);

            // The type arguments fix the source as a work order, the destination as a supplier DDT
            // handled by the sales engine, and the row type as RigaDocumentoDDTEmessoAFornitore.
            GeneraDocumento<OrdineDiLavorazioneEntity, DDTEmessoAFornitoreEntity, OrdineDiLavorazioneEngine, DocumentoVenditaEngine, RigaDocumentoDDTEmessoAFornitore>(result);
        }

        protected override void ImpostaOpzioniDocumento()
        {
            base.ImpostaOpzioniDocumento();

            // Warehouse registration follows the EDI criterion only for accompanying documents;
            // otherwise the option the base set is left unchanged.
            if (mEntityDestinazione.Accompagnatoria == true)
            {
                mEntityDestinazione.OpzioniDocumento.RegistraMagazzino = Entity.CriterioTrasfomazioneEDI.RegistraMagazzino;
            }
        }

        /// <summary>
        /// The listed fields are not copied from source rows, so delivery dates, evaded quantities
        /// and the row link start fresh on the DDT.
        /// </summary>
        protected override List<string> CampiEsclusiRiga()
        {
            List<string> campiEsclusiRiga = base.CampiEsclusiRiga();
            campiEsclusiRiga.Add("DataPresConsegnaRichiesta");
            campiEsclusiRiga.Add("DataPresConsegnaConfermata");
            campiEsclusiRiga.Add("DataConsegna");
            campiEsclusiRiga.Add("QuantitaEvasa");
            campiEsclusiRiga.Add("QuantitaDaEvadere");
            campiEsclusiRiga.Add("RigaCollegata");

            // ValoreUnitario is excluded only because CreaRigaDocumento recomputes it from
            // CalcolaConsuntivoMP when this flag is set.
            if (Entity.ValorizzaAConsuntivo == true)
                campiEsclusiRiga.Add("ValoreUnitario");

            return campiEsclusiRiga;
        }

        protected override void InserisciRighe<R>()
        {
            // Only MateriaPrima rows with DaFatturare false become DDT rows; finished-product rows
            // and rows to invoice are skipped.
            foreach (var riga in mEntitySorgente.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().Where(a => a.TipoRiga == TipoRigaDocumento.MateriaPrima && !a.DaFatturare))
            {
                CreaRigaDocumento<R>(riga);
            }
        }

        protected override R CreaRigaDocumento<R>(RigaDocumentoOperativo rigaSorgente)
        {
            R rigaDestinazione = base.CreaRigaDocumento<R>(rigaSorgente);
            // The as-cast yields null for any other row type, so this method expects R to be
            // RigaDocumentoDDTEmessoAFornitore.
            RigaDocumentoDDTEmessoAFornitore rigaDestTerz = rigaDestinazione as RigaDocumentoDDTEmessoAFornitore;

            if (Entity.ValorizzaAConsuntivo == true)
                rigaDestTerz.ValoreUnitario = this.CalcolaConsuntivoMP(rigaDestTerz, rigaSorgente);

            rigaDestTerz.RigaImportata = true;

            // Totals are recomputed after the unit value may have changed, so the row amounts
            // match the consumption cost.
            mEntityDestinazione.CalcolaTotaliRiga(rigaDestTerz);

            return rigaDestinazione;
        }

        protected override MessageItem ComponiMessaggio()
        {
            return new MessageItem("Ordine Di Lavorazione n.° " + mEntitySorgente.NumeroDocumento + " trasformato in Ddt Emesso a Fornitore con successo", -1, MessageType.Info);
        }

        /// <summary>
        /// The costing method comes from the source row's TipoValorizzazioneCosto. Average and last
        /// cost are read for the warehouse of Deposito2 at the source document date, and any method
        /// not listed in the switch leaves the cost at 0.
        /// </summary>
        private Decimal CalcolaConsuntivoMP(RigaDocumentoOperativo riga, RigaDocumentoOperativo rigaSorgente)
        {
            Decimal costo = 0;
            TipoValorizzazioneProdottoFinitoSemilavorati TipoCalcCostoProd = (rigaSorgente as RigaDocumentoOrdineDiLavorazione).TipoValorizzazioneCosto;
            var dataCalcolo = mEntitySorgente.DataDocumento;
            var prodotto = AlbeTorCommon.GetProdottiArticoli(AlbeTor, riga.Articolo, dataCalcolo);
            var dlArtMag = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");

            switch (TipoCalcCostoProd)
            {
                case TipoValorizzazioneProdottoFinitoSemilavorati.CostoPreimpostato:
                    costo = rigaSorgente.ValoreUnitario;
                    break;

                case TipoValorizzazioneProdottoFinitoSemilavorati.CostoStandard:
                    costo = dlArtMag.CostoStandard(riga.Articolo);
                    break;

                case TipoValorizzazioneProdottoFinitoSemilavorati.CostoMedio:
                    costo = dlArtMag.CostoMedio(riga.Articolo, AlbeTorCommon.GetDeposito(AlbeTor, riga.Deposito2).Magazzino, dataCalcolo);
                    break;

                case TipoValorizzazioneProdottoFinitoSemilavorati.ListinoAcquisti:
                    costo = prodotto.CostoAcquisto;
                    break;

                case TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCosto:
                    costo = dlArtMag.UltimoCosto(riga.Articolo, AlbeTorCommon.GetDeposito(AlbeTor, riga.Deposito2).Magazzino, dataCalcolo);
                    break;
            }

            // When the row's unit differs from the article's base unit, the cost is multiplied by
            // the conversion factor; for example, a cost of 2.00 with a factor of 12 gives 24.00.
            if (prodotto.UnitaMisuraBase != riga.UnitaMisura)
            {
                Decimal fattore = dlArtMag.FattConvUnMis(riga.Articolo, riga.UnitaMisura);
                costo = costo * fattore;
            }

            return costo;
        }
        #endregion
    }
}
