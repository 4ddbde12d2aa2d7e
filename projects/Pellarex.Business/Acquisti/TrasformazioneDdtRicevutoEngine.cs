namespace Pellarex.Acquisti
{
    using System.Collections.Generic;
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using Pellarex.Enum;
    using Pellarex.Operativi;

    /// <summary>
    /// Classe che gestisce la trasformazione di un DDT ricevuto in una fattura ricevuta
    /// </summary>
    public class TrasformazioneDdtRicevutoEngine : TrasformazioneDocumentiEngine
    {
        #region COSTRUTTORI
        /// <summary>
        /// Inizializza una nuova istanza della classe
        /// </summary>
        /// <param name="itemName">Nome dell'oggetto
        /// da gestire</param>
        protected TrasformazioneDdtRicevutoEngine(string itemName)
            : base(itemName)
        { }
        #endregion

        #region PROPRIETA'
        /// <summary>
        /// Entità di gestione
        /// </summary>
        protected TrasformazioneDocumentiEntity Entity
        {
            get
            {
                // Because of the "as" cast this yields null when mEntity is not a
                // TrasformazioneDocumentiEntity.
                return mEntity as TrasformazioneDocumentiEntity;
            }
        }
        #endregion

        #region METODI DI SUPPORTO

        /// <summary>
        /// Imposta i tipi documento iniziali
        /// </summary>
        protected override void ImpostaTipiDocumento()
        {
            // The base runs first, so these two types replace whatever it set.
            base.ImpostaTipiDocumento();
            Entity.TipoDocumentoDestinazione = TipologiaDocumento.FatturaRicevuta;
            Entity.TipoDocumentoPartenza = TipologiaDocumento.DDTRicevuto;
        }

        /// <summary>
        /// Compila la Testa del Documento di destinazione 
        /// </summary>
        protected override void CompilaTestaDestinazione()
        {
           base.CompilaTestaDestinazione();
           NumerazioneDocumentoDataLayer dl = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
           // Numbering is read after the base has filled the head, so it follows the destination
           // document's values.
           mEntityDestinazione.SetNumerazioneDocumento(dl.GetNumerazioneDocumento(mEntityDestinazione), true, true);
        }

        /// <summary>
        /// Genera il documento di destinazione della trasformazione
        /// </summary>
        /// <param name="result">Oggetto risultato della validazione</param>
        protected override void EffettuaTrasformazione(ResultEntity result)
        {
            // The base step runs before the document is generated.
            base.EffettuaTrasformazione(result);
            // Source is the received DDT and destination the received invoice, both handled by
            // DocumentoAcquistoEngine, with received-invoice rows.
            GeneraDocumento<DDTRicevutoEntity, FatturaRicevutaEntity, DocumentoAcquistoEngine, DocumentoAcquistoEngine, RigaDocumentoFatturaRicevuta>(result);
        }

        /// <summary>
        /// Restituisce il messaggio di riuscita trasformazione
        /// </summary>
        /// <returns> Il messaggio di riuscita trasformazione </returns>
        protected override MessageItem ComponiMessaggio()
        {
            return new MessageItem("Ddt Ricevuto n.° " + mEntitySorgente.NumeroDocumento + " trasformato in Fattura Ricevuta con successo",
                                  -1, MessageType.Info);
        }
        /// <summary>
        /// Ritorno i campi da escludere nella copia della testa
        /// </summary>
        /// <returns> I campi da escludere </returns>
        protected override List<string> CampiEsclusiTesta()
        {
            List<string> excl = base.CampiEsclusiTesta();
            // The warehouse movement and the carrier export ids of the DDT are not copied into the
            // invoice head.
            excl.Add("IdMovimentoMagazzino");
            excl.Add("IdEsportazioneVettori");

            return excl;
        }
        #endregion
    }
}
