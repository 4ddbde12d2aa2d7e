/*
 * Document import under ImportXMLDocumentoVenditaEntity with TipoDocumento DDTEmesso and SchemaXSD
 * DDTEmessiCliente. Its operation flags come from the inherited SetOperazioniDocumenti, and
 * validation adds nothing beyond the empty base check.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLDDTEmessiEntity : ImportXMLDocumentoVenditaEntity
    {
        public ImportXMLDDTEmessiEntity() : base()
        {

            TipoDocumento = TipologiaDocumento.DDTEmesso;
            SchemaXSD = "DDTEmessiCliente";
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
