/*
 * Document import under ImportXMLDocumentoAcquistoEntity with TipoDocumento
 * RichiestaDiOffertaFornitore and SchemaXSD RichiesteDiOffertaFornitore. The operation flags come
 * from the inherited SetOperazioniDocumenti, and validation goes up the chain without adding
 * messages.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLRichiesteDiOfferteFornitoreEntity : ImportXMLDocumentoAcquistoEntity
    {
        public ImportXMLRichiesteDiOfferteFornitoreEntity() : base()
        {
            TipoDocumento = TipologiaDocumento.RichiestaDiOffertaFornitore;
            SchemaXSD = "RichiesteDiOffertaFornitore";
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
