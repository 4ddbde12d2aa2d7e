/*
 * Document import under ImportXMLDocumentoAcquistoEntity that pairs TipoDocumento
 * BollaAccreditoCliente with SchemaXSD DDTRicevutiCliente. Operation flags come from the inherited
 * SetOperazioniDocumenti, and validation passes through the acquisto and documento levels to the
 * empty root check.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLDDTRicevutiClienteEntity : ImportXMLDocumentoAcquistoEntity
    {
        public ImportXMLDDTRicevutiClienteEntity() : base()
        {
            TipoDocumento = TipologiaDocumento.BollaAccreditoCliente;
            SchemaXSD = "DDTRicevutiCliente";
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

        }
    }
}
