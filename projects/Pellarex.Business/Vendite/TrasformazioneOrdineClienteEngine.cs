/*
 * Converts a customer order into one of three sales documents, chosen by two flags on the
 * transformation entity. IsFattura gives an immediate invoice, IsRicevutaFiscale a fiscal receipt,
 * and neither gives an issued DDT. Setting the types, generating the document and building the
 * message all test the flags in that order, so IsFattura prevails when both are true. The header
 * step adds a VAT section only for invoices and receipts, and accompanying destinations take their
 * warehouse registration option from the transformation criterion.
 */
using System.Collections.Generic;
using Pellarex.Agenti;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.Tabelle;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Vendite
{
    public class TrasformazioneOrdineClienteEngine : TrasformazioneDocumentoVenditaEngine
    {

        protected bool isFattura;

        protected TrasformazioneOrdineClienteEngine(string itemName) : base(itemName)
        {
        }

        protected TrasformazioneDocumentiEntity Entity
        {
            get { return this.mEntity as TrasformazioneDocumentiEntity; }
        }

        #region Metodi protetti

        protected override void ImpostaTipiDocumento()
        {
            base.ImpostaTipiDocumento();
            if (Entity.IsFattura)
            {
                Entity.TipoDocumentoDestinazione = TipologiaDocumento.FatturaImmediata;
            }
            else if (Entity.IsRicevutaFiscale)
            {
                Entity.TipoDocumentoDestinazione = TipologiaDocumento.RicevutaFiscale;
            }
            else
            {
                Entity.TipoDocumentoDestinazione = TipologiaDocumento.DDTEmesso;
            }
            // The source type is the customer order in every branch.
            Entity.TipoDocumentoPartenza = TipologiaDocumento.OrdineDaCliente;
        }

        protected override void CompilaTestaDestinazione()
        {
            base.CompilaTestaDestinazione();

            // Only invoices and receipts get a sales VAT section for the registration year; a DDT
            // goes straight to numbering.
            if (Entity.IsFattura || Entity.IsRicevutaFiscale)
            {
                SezionaliIVA sezIva = AlbeTorCommon.GetSezionaleIva(base.AlbeTor, TipoRegistro.Vendite, (short) mEntityDestinazione.DataRegistrazione.Year, ((DocumentoVenditaEntity) mEntityDestinazione).SezionaleIva);
                ((DocumentoVenditaEntity) mEntityDestinazione).Impostazioni.SetSezionaleIva(sezIva);
            }
            // Numbering applies to all three destination types, after any section has been set.
            NumerazioneDocumentoDataLayer numerazioneBaseDataLayer = base.CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            mEntityDestinazione.SetNumerazioneDocumento(numerazioneBaseDataLayer.GetNumerazioneDocumento(mEntityDestinazione), true, true);
        }

        protected override void EffettuaTrasformazione(ResultEntity result)
        {
            base.EffettuaTrasformazione(result);
            if (Entity.IsFattura)
            {
                // The destination entity and row types must match the destination type chosen in
                // ImpostaTipiDocumento, which tests the flags in the same order.
                GeneraDocumento<OrdineDaClienteEntity, FatturaEmessaEntity, DocumentoVenditaEngine,
                                DocumentoVenditaEngine, RigaDocumentoFatturaEmessa>(result);
            }
            else if (Entity.IsRicevutaFiscale)
            {
                GeneraDocumento<OrdineDaClienteEntity, RicevutaFiscaleEntity, DocumentoVenditaEngine,
                                DocumentoVenditaEngine, RigaDocumentoRicevutaFiscale>(result);
            }
            else
            {
                GeneraDocumento<OrdineDaClienteEntity, DDTEmessoEntity, DocumentoVenditaEngine,
                                DocumentoVenditaEngine, RigaDocumentoDDTEmesso>(result);
            }
        }

        protected override void ImpostaOpzioniDocumento()
        {
            base.ImpostaOpzioniDocumento();
            // Only for accompanying destinations is RegistraMagazzino replaced by the criterion's
            // value; otherwise the value left by the base options step stays.
            if (mEntityDestinazione.Accompagnatoria)
            {
                mEntityDestinazione.OpzioniDocumento.RegistraMagazzino = Entity.CriterioTrasfomazioneEDI.RegistraMagazzino;
            }
        }

        protected override List<string> CampiEsclusiTesta()
        {
            List<string> exclusions = base.CampiEsclusiTesta();

            exclusions.Add("FincatoAllegatoAuto");
            // Bollettario is excluded only when the destination is a DDT, that is when neither
            // flag is set.
            if (!Entity.IsFattura && !Entity.IsRicevutaFiscale)
            {
                exclusions.Add("Bollettario");
            }
            return exclusions;
        }

        protected override MessageItem ComponiMessaggio()
        {
            // The wording follows the same flag order as the document type, so the message names
            // the document actually generated.
            if (Entity.IsFattura)
            {
                return new MessageItem("Ordine Cliente n.° " + mEntitySorgente.NumeroDocumento + " trasformato in Fattura Emessa con successo");
            }
            else if (Entity.IsRicevutaFiscale)
            {
                return new MessageItem("Ordine Cliente n.° " + mEntitySorgente.NumeroDocumento + " trasformato in Ricevuta Fiscale con successo");
            }
            else
            {
                return new MessageItem("Ordine Cliente n.° " + mEntitySorgente.NumeroDocumento + " trasformato in Ddt Emesso con successo");
            }
        }

        #endregion
    }
}
