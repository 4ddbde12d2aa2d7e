/*
 * Document import under ImportXMLDocumentoVenditaEntity with TipoDocumento OffertaDiVendita and a
 * SchemaXSD of OfferteVendita rather than the class name. The operation flags are inherited, and
 * validation only calls base.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLOfferteClienteEntity : ImportXMLDocumentoVenditaEntity
    {
        public ImportXMLOfferteClienteEntity() : base()
        {
            TipoDocumento = TipologiaDocumento.OffertaDiVendita;
            SchemaXSD = "OfferteVendita";
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
