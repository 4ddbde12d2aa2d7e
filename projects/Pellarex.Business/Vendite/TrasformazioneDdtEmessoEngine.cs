/*
 * Turns an issued DDT into an immediate invoice (FatturaEmessaEntity) by overriding hooks of
 * TrasformazioneDocumentoVenditaEngine. It sets the source and destination document types, gives
 * the invoice header a sales VAT section and numbering, runs generation with the concrete entity
 * and row types, builds the success message and extends the header fields left out of the copy.
 * Apart from the message, each override runs the base implementation first and then adds its own
 * values.
 */
using System.Collections.Generic;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Operativi;
using Pellarex.Tabelle;
using Pellarex.Vendite;

namespace Pellarex.Vendite
{
    public class TrasformazioneDdtEmessoEngine : TrasformazioneDocumentoVenditaEngine
    {
        protected TrasformazioneDdtEmessoEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Redeclares the base Entity property with the same cast of mEntity; the as cast gives
        /// null when mEntity is not a TrasformazioneDocumentiEntity.
        /// </summary>
        protected TrasformazioneDocumentiEntity Entity
        {
            get { return this.mEntity as TrasformazioneDocumentiEntity; }
        }

        #region Metodi protetti

        protected override void ImpostaTipiDocumento()
        {
            base.ImpostaTipiDocumento();
            // Assigned after the base call, so these two values take precedence over any the base
            // sets.
            Entity.TipoDocumentoDestinazione = TipologiaDocumento.FatturaImmediata; 
            Entity.TipoDocumentoPartenza = TipologiaDocumento.DDTEmesso;
        }

        protected override void CompilaTestaDestinazione()
        {
            base.CompilaTestaDestinazione();
            // The section is looked up among sales registers for the destination's registration
            // year, reading DataRegistrazione and SezionaleIva as the base header step left them.
            SezionaliIVA sezIva = AlbeTorCommon.GetSezionaleIva(base.AlbeTor, TipoRegistro.Vendite, (short)mEntityDestinazione.DataRegistrazione.Year, ((FatturaEmessaEntity)mEntityDestinazione).SezionaleIva);
            ((FatturaEmessaEntity)mEntityDestinazione).Impostazioni.SetSezionaleIva(sezIva);
            // Numbering comes last, when the destination already carries its VAT section.
            NumerazioneDocumentoDataLayer numerazioneBaseDataLayer = base.CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            mEntityDestinazione.SetNumerazioneDocumento(numerazioneBaseDataLayer.GetNumerazioneDocumento(mEntityDestinazione), true, true);

        }

        protected override void EffettuaTrasformazione(ResultEntity result)
        {
            base.EffettuaTrasformazione(result);
            // Source is typed as DDT, destination as issued invoice, both handled by sales
            // engines, with invoice rows.
            GeneraDocumento<DDTEmessoEntity, FatturaEmessaEntity, DocumentoVenditaEngine,
                            DocumentoVenditaEngine, RigaDocumentoFatturaEmessa>(result);
        }

        protected override MessageItem ComponiMessaggio()
        {
            return new MessageItem("Ddt Emesso n.° " + mEntitySorgente.NumeroDocumento + " trasformato in Fattura Emessa con successo");
        }

        protected override List<string> CampiEsclusiTesta()
        {
            List<string> exclusions = base.CampiEsclusiTesta();
            // These fields are added to the base exclusions, so the invoice does not inherit them
            // from the DDT.
            exclusions.Add("IdMovimentoMagazzino");
            exclusions.Add("FincatoAllegatoAuto");
            exclusions.Add("IdEsportazioneVettori");
            return exclusions;
        }
        #endregion
    }
}
