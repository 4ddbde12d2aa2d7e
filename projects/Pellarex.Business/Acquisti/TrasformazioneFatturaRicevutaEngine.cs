/*
 * Turns a received invoice into a received credit note on top of the generic document
 * transformation engine. Each override calls its base first and then adds to it. Together they fix
 * the source and destination types, fill the destination head, generate the document with the
 * invoice, credit note and row types, and build the result message.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Operativi;
using Pellarex.Enum;
using System.Collections.Generic;

namespace Pellarex.Acquisti
{
    ///<summary>
    ///	Engine di TrasformazioneFatturaRicevutaEngine de progetti:
    ///TrasformazioneFatturaRicevutaEngine
    ///</summary>
    public class TrasformazioneFatturaRicevutaEngine : TrasformazioneDocumentiEngine
    {

        #region Constructors
        protected TrasformazioneFatturaRicevutaEngine(string itemName)
            : base(itemName)
        {
        }
        #endregion

        //Inizio Area di Personalizzazione - Provider=EDIProviderDataAccess
        #region Data Providing

        #endregion

        #region Properties
        protected TrasformazioneDocumentiEntity Entity
        {
            get { return this.mEntity as TrasformazioneDocumentiEntity; }
        }

        #endregion

        #region Methods
        protected override void ImpostaTipiDocumento()
        {
            base.ImpostaTipiDocumento();
            Entity.TipoDocumentoDestinazione = TipologiaDocumento.NotaDiCreditoRicevuta;
            Entity.TipoDocumentoPartenza = TipologiaDocumento.FatturaRicevuta;

        }

        /// <summary>
        /// The VAT register is taken from the source only when the base left it blank. It is set
        /// before numbering because GetNumerazioneDocumento receives the whole destination entity
        /// and so sees the final value.
        /// </summary>
        protected override void CompilaTestaDestinazione()
        {
            base.CompilaTestaDestinazione();

            if (string.IsNullOrWhiteSpace(mEntityDestinazione.SezionaleIva))
                mEntityDestinazione.SezionaleIva = mEntitySorgente.SezionaleIva;

            NumerazioneDocumentoDataLayer numerazioneDataLayer = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            mEntityDestinazione.SetNumerazioneDocumento(numerazioneDataLayer.GetNumerazioneDocumento(mEntityDestinazione), true, true);
        }

        protected override void EffettuaTrasformazione(ResultEntity result)
        {
            base.EffettuaTrasformazione(result);

            GeneraDocumento<FatturaRicevutaEntity, NotaDiCreditoRicevutaEntity, DocumentoAcquistoEngine, DocumentoAcquistoEngine, RigaDocumentoNotaDiCreditoRicevuta>(result);
        }

        protected override MessageItem ComponiMessaggio()
        {
            return new MessageItem("Fattura Emessa n.° " + mEntitySorgente.NumeroDocumento + " trasformato in Nota di Credito Emessa con successo", -1, MessageType.Info);
        }

        /// <summary>
        /// Adds IdPrimaNota and IdScadenza to the list returned by the base, so these two head
        /// values of the invoice are left out of the credit note.
        /// </summary>
        protected override List<string> CampiEsclusiTesta()
        {
            List<string> result = base.CampiEsclusiTesta();
            result.Add(nameof(DocumentoAcquistoEntity.IdPrimaNota));
            result.Add(nameof(DocumentoAcquistoEntity.IdScadenza));
            return result;
        }

        #endregion

        //Inizio Area di Personalizzazione - Provider=EDIProviderDataAccess
    }
}
