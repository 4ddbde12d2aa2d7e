/*
 * Document import under ImportXMLDocumentoVenditaEntity with TipoDocumento OrdineDaCliente and
 * SchemaXSD OrdiniCliente. The operation flags come from the inherited SetOperazioniDocumenti, and
 * validation goes up the chain without adding messages.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Pellarex.ImportExport;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLOrdiniClientiEntity : ImportXMLDocumentoVenditaEntity
    {
        public ImportXMLOrdiniClientiEntity() : base()
        {

            TipoDocumento = TipologiaDocumento.OrdineDaCliente;
            SchemaXSD = "OrdiniCliente";
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
