/*
 * Document import under ImportXMLDocumentoVenditaEntity that pairs TipoDocumento
 * BollaAccreditoFornitore with SchemaXSD DDTEmessiFornitore. The four operation flags stay false
 * until SetOperazioniDocumenti or their setters change them, and validation only calls base.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Pellarex.ImportExport;
using Pellarex.Common;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLDDTEmessiFornitoreEntity : ImportXMLDocumentoVenditaEntity
    {
        public ImportXMLDDTEmessiFornitoreEntity() : base()
        {

            TipoDocumento = TipologiaDocumento.BollaAccreditoFornitore;
            SchemaXSD = "DDTEmessiFornitore";
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
